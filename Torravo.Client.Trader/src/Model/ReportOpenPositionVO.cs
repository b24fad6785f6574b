/*
 * Holds one row of the open-position report: order, product, side, lots, open, hold and current
 * price, floating profit, interest and margin. MarginRatio is text, while MarginUsed and the
 * prices are object.
 */
namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 持仓单对象
    /// </summary>
    public class ReportOpenPositionVO
    {
        public object Seq { get; set; }
        public string CreateDate { get; set; }
        public string Date { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string BS { get; set; }
        public int Qty { get; set; }
        public object OpenPositionPrice { get; set; }
        public object HoldPositionPrice { get; set; }
        public object CurrentPrice { get; set; }
        public object FloatPL { get; set; }
        public object Interest { get; set; }
        public string MarginRatio { get; set; }
        public object MarginUsed { get; set; }
    }
}
