namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// A price alert rule, kept in config.xml. BuySell 1 watches the Buy quote, 2 the Sell quote.
    /// </summary>
    public class AlertPriceConfigObject : AlertConfigObject
    {
        public string Symbol { get; set; }
        public int BuySell { get; set; }
    }
}
