/*
 * Holds one row of the order report: product, position and order type, side, quantity, limit and
 * stop prices, order and offset times, deal status and transaction price. Unlike the position
 * rows, Qty here is a float.
 */
namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 交易单对象
    /// </summary>
    public class ReportLimitOrderVO
    {
        public object Seq { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string PositionType { get; set; }
        public string FOOrderType { get; set; }
        public string BS { get; set; }
        public float Qty { get; set; }
        public object LimitPrice { get; set; }
        public object StopLossPrice { get; set; }
        public object StopProfitPrice { get; set; }
        public string OrderTime { get; set; }
        public string OffsetTime { get; set; }
        public string DealStatus { get; set; }
        public object TranPrice { get; set; }
    }
}
