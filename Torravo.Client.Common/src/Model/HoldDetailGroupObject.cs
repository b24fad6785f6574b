namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One holding opened by one order; InternalId is the opening order's number, sent with a
    /// close of this holding.
    /// </summary>
    public class HoldDetailGroupObject
    {
        public string TranscationNumber { get; set; }
        public string StockSymbol { get; set; }
        public string InternalId { get; set; }
        public string CreateTime { get; set; }
        public EBuySell BuySell { get; set; }
        public int HoldQty { get; set; }
        public float Price { get; set; }
    }
}
