using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// Display pairing of a product's Chinese name with its symbol.
    /// </summary>
    public class ProductObjectVO
    {
        public string NameCN { get; set; }
        public string StockSymbol { get; set; }
        /// <summary>
        /// The product's minimum price step, from its current quote; 0 without a quote.
        /// </summary>
        public float MinMovePrice
        {
            get
            {
                SubPriceResultObject price = PriceList.Instance().GetPrice(StockSymbol);
                return price == null ? 0 : price.MinPriceSpread;
            }
        }
    }
}
