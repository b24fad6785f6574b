namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// The product whose price history the quote curve shows.
    /// </summary>
    public class TradeUIHis
    {
        public string StockSymbol { get; set; }
    }
}
