// Stand-in for the trading servers: the moving quote of one product.
using System;
using Torravo.Client.Common.Model;
using Common.Enums;

namespace TorravoServers
{
    /// <summary>
    /// Starts at the product's price, which stays the previous close, and moves by a few ticks at
    /// a time. Buy (what a buyer pays) and Sell (what a seller gets) lie half the spread above
    /// and below the price.
    /// </summary>
    public class Quote
    {
        public readonly Product Product;
        public float Price, High, Low;
        public SubPriceResultObject.PriceColor BuyColor, SellColor;

        public Quote(Product product)
        {
            Product = product;
            Price = High = Low = product.Price;
            BuyColor = SellColor = Color(Price, Price);
        }

        public float Buy
        {
            get { return Round(Price + Product.PriceSpread / 2); }
        }

        public float Sell
        {
            get { return Round(Buy - Product.PriceSpread); }
        }

        /// <summary>
        /// Moves the price by -3 to 3 ticks while the product trades, never below one tick; false
        /// when it does not trade.
        /// </summary>
        public bool Move(Random random)
        {
            if (Product.TradeStatus != TradeStatus.Trade) return false;
            float buy = Buy, sell = Sell;
            float step = random.Next(-3, 4) * Product.MinPriceSpread;
            Price = Round(Price + step > Product.MinPriceSpread ? Price + step : Price - step);
            High = Math.Max(High, Price);
            Low = Math.Min(Low, Price);
            BuyColor = Color(Buy, buy);
            SellColor = Color(Sell, sell);
            return true;
        }

        /// <summary>
        /// The DDS price message (image or update) for the subscription handle, with the numbers
        /// SubPriceResultObject reads.
        /// </summary>
        public string ToMessage(string command, string handle)
        {
            Product p = Product;
            float tick = p.MinPriceSpread, change = Round(Price - p.Price);
            DateTime now = DateTime.Now;
            return Wire.Compose(command, new[] { handle },
                0, p.Symbol, 41, Price, 600, Buy, 601, Sell, 602, High, 603, Low, 604, p.Price,
                605, change, 606, (float)Math.Round(change * 100.0 / p.Price, 2),
                607, p.DelayRate, 608, p.MarginRate, 609, tick, 610, p.PriceSpread,
                611, p.DecimalNum, 612, p.MaxHoldQty, 613, p.MaxQty, 614, p.Multiplier,
                615, p.NameCN, 616, p.NameEN, 617, p.Currency, 618, p.Market,
                619, now.ToString("yyyy-MM-dd"), 620, now.ToString("HH:mm:ss"),
                621, BuyColor, 622, SellColor, 623, p.TradeStatus, 624, p.NameCN,
                631, Buy, 632, Round(Buy + tick), 633, Round(Buy + 2 * tick), 634, Round(Buy + 3 * tick), 635, Round(Buy + 4 * tick),
                641, Sell, 642, Round(Sell - tick), 643, Round(Sell - 2 * tick), 644, Round(Sell - 3 * tick), 645, Round(Sell - 4 * tick));
        }

        private float Round(double value)
        {
            return (float)Math.Round(value, Product.DecimalNum);
        }

        /// <summary>
        /// Up or Down, the client's only price colours: an unmoved price takes the direction
        /// against the previous close.
        /// </summary>
        private SubPriceResultObject.PriceColor Color(float now, float before)
        {
            return now > before || now == before && Price >= Product.Price ? SubPriceResultObject.PriceColor.Up : SubPriceResultObject.PriceColor.Down;
        }
    }
}
