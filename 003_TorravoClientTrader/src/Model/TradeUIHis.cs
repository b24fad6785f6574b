using System.Collections.Generic;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// A product's price history for the quote curve.
    /// </summary>
    public class TradeUIHis
    {
        public string StockSymbol { get; set; }
        public List<PriceList.PriceUnit> Units { get; set; }
    }
}
