// Stand-in for the trading servers: the current quote of each product, shared by the DDS and ITS stand-ins.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TorravoServers
{
    /// <summary>
    /// One quote per product of the data. The DDS stand-in sends and moves these quotes; the ITS
    /// stand-in fills orders at them.
    /// </summary>
    public class PriceBoard
    {
        private static readonly ConditionalWeakTable<StandInData, PriceBoard> Boards = new ConditionalWeakTable<StandInData, PriceBoard>();
        private readonly Dictionary<string, Quote> quotes;

        private PriceBoard(StandInData data)
        {
            quotes = data.Products.ToDictionary(p => p.Symbol, p => new Quote(p));
        }

        public static PriceBoard For(StandInData data)
        {
            return Boards.GetValue(data, d => new PriceBoard(d));
        }

        /// <summary>
        /// The quote of the symbol, or null for a symbol that is not a product.
        /// </summary>
        public Quote Find(string symbol)
        {
            Quote quote;
            return symbol != null && quotes.TryGetValue(symbol, out quote) ? quote : null;
        }

        /// <summary>
        /// Moves the price that Buy and Sell lie around, as a market maker would.
        /// </summary>
        public void Set(string symbol, float price)
        {
            Quote quote = Find(symbol);
            lock (quote)
            {
                quote.Price = price;
            }
        }
    }
}
