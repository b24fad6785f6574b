/*
 * Holds one row of the closed-position report. It pairs the offsetting order (number, side, price,
 * profit, charge) with the opening order it closed (number, side, open and hold price, time). Qty
 * is an int.
 */
namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 平仓单对象
    /// </summary>
    public class ReportClosePositionVO
    {
        public object Seq { get; set; }
        public string Date { get; set; }
        public string OffsetOrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string OffsetBS { get; set; }
        public int Qty { get; set; }
        public object OffsetPrice { get; set; }
        public object PL { get; set; }
        public object Charge { get; set; }
        public string OpenOrderNo { get; set; }
        public string OpenBS { get; set; }
        public object OpenPrice { get; set; }
        public object HoldPrice { get; set; }
        public string OpenTime { get; set; }
    }
}
