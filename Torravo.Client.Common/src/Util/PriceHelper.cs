using System;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// Price and quantity rules for orders, from the stored quote of the symbol (PriceList). A
    /// price bound lies the product's MinPriceSpread away from its base: the quote of the order's
    /// side (Buy for a buy, Sell for a sell), or the opening limit price for the stops of a limit
    /// open. Each Check returns whether price keeps to the bound, with the bound and whether price
    /// must be above (GreaterThan) or below (LessThan) it.
    /// </summary>
    public static class PriceHelper
    {
        public enum PriceCondition
        {
            GreaterThan,
            LessThan,
            Up = GreaterThan,
            Ge = GreaterThan
        }

        /// <summary>
        /// A long is valued at the Sell quote and a short at the Buy quote; 0 without a quote.
        /// </summary>
        public static float CalcFloatPL(string symbol, EBuySell buySell, int qty, float avgPrice, float buy, float sell)
        {
            float quote = buySell == EBuySell.Buy ? sell : buy;
            if (quote <= 0)
            {
                return 0;
            }
            float pl = (quote - avgPrice) * qty * Multiplier(PriceList.Instance().GetPrice(symbol));
            return buySell == EBuySell.Buy ? pl : -pl;
        }

        /// <summary>
        /// The lots the account's TradeLimit covers at price, a lot taking price × Multiplier ×
        /// MarginRate, and at most maxQty; maxQty when there is no account or margin rate yet.
        /// </summary>
        public static int GetMaxOrderQty(string symbol, int maxQty, AccountCaptialResultObject account, float price)
        {
            SubPriceResultObject p = PriceList.Instance().GetPrice(symbol);
            float margin = p == null ? 0 : price * Multiplier(p) * p.MarginRate;
            if (account == null || margin <= 0)
            {
                return maxQty;
            }
            return Math.Max(0, Math.Min(maxQty, (int)(account.TradeLimit / margin)));
        }

        /// <summary>
        /// A buy limit lies below the Buy quote, a sell limit above the Sell quote.
        /// </summary>
        public static bool CheckOpenLimitPrice(string symbol, EBuySell buySell, float price, float buy, float sell, out PriceCondition condition, out float limit)
        {
            return Check(symbol, buySell == EBuySell.Buy ? buy : sell, buySell != EBuySell.Buy, price, out condition, out limit);
        }

        /// <summary>
        /// Stops of a limit open go from its limit price: for a buy the stop gain above it and the
        /// stop loss below it, for a sell the reverse.
        /// </summary>
        public static bool CheckOpenStopGainPrice(string symbol, EBuySell buySell, float price, float limitPrice, out PriceCondition condition, out float limit)
        {
            return Check(symbol, limitPrice, buySell == EBuySell.Buy, price, out condition, out limit);
        }

        public static bool CheckOpenStopLossPrice(string symbol, EBuySell buySell, float price, float limitPrice, out PriceCondition condition, out float limit)
        {
            return Check(symbol, limitPrice, buySell != EBuySell.Buy, price, out condition, out limit);
        }

        /// <summary>
        /// Up triggers above the Buy quote, Down below the Sell quote.
        /// </summary>
        public static bool CheckTracePrice(string symbol, EUpDown upDown, float price, float buy, float sell, out PriceCondition condition, out float limit)
        {
            return Check(symbol, upDown == EUpDown.Up ? buy : sell, upDown == EUpDown.Up, price, out condition, out limit);
        }

        /// <summary>
        /// buySell is the side of the closing order: a buy closes a short, so its stop gain lies
        /// below the Buy quote and its stop loss above it; a sell the reverse from the Sell quote.
        /// </summary>
        public static bool CheckCloseStopGainPrice(string symbol, EBuySell buySell, float price, float buy, float sell, out PriceCondition condition, out float limit)
        {
            return Check(symbol, buySell == EBuySell.Buy ? buy : sell, buySell != EBuySell.Buy, price, out condition, out limit);
        }

        public static bool CheckCloseStopLossPrice(string symbol, EBuySell buySell, float price, float buy, float sell, out PriceCondition condition, out float limit)
        {
            return Check(symbol, buySell == EBuySell.Buy ? buy : sell, buySell == EBuySell.Buy, price, out condition, out limit);
        }

        /// <summary>
        /// True when qty fits in the holding the closing order closes, less the pending closes.
        /// </summary>
        public static bool CheckCloseLimitQty(string symbol, EBuySell buySell, int qty)
        {
            return OrderBooks.Instance().CheckLimitOrder(symbol, buySell, EOpenClose.Close, qty);
        }

        public static bool CheckSymbolOpenQty(string symbol, int qty)
        {
            return qty <= GetSymbolMaxQty(symbol);
        }

        /// <summary>
        /// The lots one order may still open: at most MaxQty, and no more than MaxHoldQty less
        /// what is held of the symbol; 0 without a quote.
        /// </summary>
        public static int GetSymbolMaxQty(string symbol)
        {
            SubPriceResultObject p = PriceList.Instance().GetPrice(symbol);
            if (p == null)
            {
                return 0;
            }
            AccountPositionResultObject position = HoldPosition.Instance().GetPosition(symbol);
            int held = position == null ? 0 : position.LongPosition + position.ShortPosition;
            return Math.Max(0, Math.Min(p.MaxQty, p.MaxHoldQty - held));
        }

        private static bool Check(string symbol, float basePrice, bool above, float price, out PriceCondition condition, out float limit)
        {
            SubPriceResultObject p = PriceList.Instance().GetPrice(symbol);
            float spread = p == null ? 0 : p.MinPriceSpread;
            limit = above ? basePrice + spread : basePrice - spread;
            if (p != null)
            {
                limit = (float)Math.Round(limit, p.DecimalNum);
            }
            condition = above ? PriceCondition.GreaterThan : PriceCondition.LessThan;
            return above ? price >= limit : price <= limit;
        }

        private static int Multiplier(SubPriceResultObject p)
        {
            return p == null || p.Multiplier <= 0 ? 1 : p.Multiplier;
        }
    }
}
