using System;
using System.Collections.Generic;
using System.Globalization;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// Builds the order requests OrderBooks sends. SubmitType, CombinedTypeBit and GroupId are set
    /// as OrderBooks reads them back from the order reports: a limit open with stops is an OAO
    /// group (SEQ=1 the opening leg, SEQ=2 the stop legs, which form an OCO group of their own when
    /// both are given), a close with both stops is an OCO group, a trace order carries
    /// "TRACE:TRIGGER=price,TOLER=delta". A close of one holding carries "Close:InternalId;" in Memo.
    /// </summary>
    public class Order
    {
        private const int Combined = (int)OrderObject.CombinedType.Combined;

        /// <summary>
        /// A range above 0 becomes the worst price accepted: the quote plus the range for a buy,
        /// minus it for a sell. Without a range LimitedPrice stays 0.
        /// </summary>
        public OrderObject CreateMarketOrder(string accountId, string pwd, string sessionKey, string counterParty, string symbol, float marketPrice, int qty, EBuySell buySell, EOpenClose openClose, string closeTradeNo, float maxDeltaPrice)
        {
            OrderObject o = New(accountId, pwd, sessionKey, counterParty, symbol, qty, buySell, openClose, closeTradeNo);
            o.SubmitType = (int)OrderObject.OrderInstruction.MarketOrder;
            o.Price = marketPrice;
            if (maxDeltaPrice > 0)
            {
                o.LimitedPrice = buySell == EBuySell.Buy ? marketPrice + maxDeltaPrice : marketPrice - maxDeltaPrice;
            }
            return o;
        }

        public List<OrderObject> CreateLimitOpenOrder(string accountId, string pwd, string sessionKey, string counterParty, string symbol, int qty, float price, EBuySell buySell, float stopGainPrice, float stopLossPrice)
        {
            OrderObject o = New(accountId, pwd, sessionKey, counterParty, symbol, qty, buySell, EOpenClose.Open, null);
            o.SubmitType = (int)OrderObject.OrderInstruction.LimitOrder;
            o.LimitedPrice = price;
            List<OrderObject> orders = new List<OrderObject>() { o };
            if (stopGainPrice <= 0 && stopLossPrice <= 0)
            {
                return orders;
            }

            string group = NewGroup();
            o.GroupId = "OAO:OAOGroup=" + group + ",SEQ=1";
            o.CombinedTypeBit = Combined;
            o.CombinedOrder = true;
            string stopGroup = "OAO:OAOGroup=" + group + ",SEQ=2";
            if (stopGainPrice > 0 && stopLossPrice > 0)
            {
                stopGroup += ";OCO:OCOGroup=" + group + "C";
            }
            EBuySell closeSide = buySell == EBuySell.Buy ? EBuySell.Sell : EBuySell.Buy;
            orders.AddRange(CreateStops(accountId, pwd, sessionKey, counterParty, symbol, qty, stopGainPrice, stopLossPrice, closeSide, null, stopGroup));
            return orders;
        }

        public List<OrderObject> CreateStopGainLossCloseOrder(string accountId, string pwd, string sessionKey, string counterParty, string symbol, int qty, float stopGainPrice, float stopLossPrice, EBuySell buySell, string closeTradeId)
        {
            string group = (stopGainPrice > 0 && stopLossPrice > 0) ? "OCO:OCOGroup=" + NewGroup() : null;
            return CreateStops(accountId, pwd, sessionKey, counterParty, symbol, qty, stopGainPrice, stopLossPrice, buySell, closeTradeId, group);
        }

        /// <summary>
        /// Two market orders on the same side: the close of the holding, then the opening of the
        /// reverse position.
        /// </summary>
        public List<OrderObject> CreateCloseReverseOrder(string accountId, string pwd, string sessionKey, string counterParty, string symbol, int qty, EBuySell buySell, string closeTradeId, float marketPrice, float maxDeltaPrice)
        {
            return new List<OrderObject>()
            {
                CreateMarketOrder(accountId, pwd, sessionKey, counterParty, symbol, marketPrice, qty, buySell, EOpenClose.Close, closeTradeId, maxDeltaPrice),
                CreateMarketOrder(accountId, pwd, sessionKey, counterParty, symbol, marketPrice, qty, buySell, EOpenClose.Open, null, maxDeltaPrice)
            };
        }

        /// <summary>
        /// Up buys once the price rises to the trigger, Down sells once it falls to it.
        /// </summary>
        public OrderObject CreateTraceOrder(string accountId, string pwd, string sessionKey, string counterParty, string symbol, EUpDown upDown, int qty, float price, float maxDeltaPrice)
        {
            OrderObject o = New(accountId, pwd, sessionKey, counterParty, symbol, qty, upDown == EUpDown.Up ? EBuySell.Buy : EBuySell.Sell, EOpenClose.Open, null);
            o.SubmitType = (int)OrderObject.OrderInstruction.LimitOrder;
            o.LimitedPrice = price;
            o.CombinedTypeBit = (int)OrderObject.CombinedType.Order2Trace;
            o.GroupId = "TRACE:TRIGGER=" + price.ToString(CultureInfo.InvariantCulture) + ",TOLER=" + maxDeltaPrice.ToString(CultureInfo.InvariantCulture);
            return o;
        }

        /// <summary>
        /// One closing stop order per price above 0; with a group both legs are combined in it.
        /// </summary>
        private List<OrderObject> CreateStops(string accountId, string pwd, string sessionKey, string counterParty, string symbol, int qty, float stopGainPrice, float stopLossPrice, EBuySell buySell, string closeTradeId, string group)
        {
            List<OrderObject> orders = new List<OrderObject>();
            float[] prices = { stopGainPrice, stopLossPrice };
            OrderObject.CombinedType[] bits = { OrderObject.CombinedType.StopGain, OrderObject.CombinedType.StopLoss };
            for (int i = 0; i < 2; i++)
            {
                if (prices[i] <= 0)
                {
                    continue;
                }
                OrderObject o = New(accountId, pwd, sessionKey, counterParty, symbol, qty, buySell, EOpenClose.Close, closeTradeId);
                o.SubmitType = (int)OrderObject.OrderInstruction.StopGainLoss;
                o.LimitedPrice = prices[i];
                o.CombinedTypeBit = (int)bits[i];
                if (group != null)
                {
                    o.GroupId = group;
                    o.CombinedTypeBit |= Combined;
                    o.CombinedOrder = true;
                }
                orders.Add(o);
            }
            return orders;
        }

        private OrderObject New(string accountId, string pwd, string sessionKey, string counterParty, string symbol, int qty, EBuySell buySell, EOpenClose openClose, string closeTradeId)
        {
            OrderObject o = new OrderObject();
            o.AccountId = accountId;
            o.AccountPassword = pwd;
            o.SessionKey = sessionKey;
            o.CounterParty = counterParty;
            o.StockSymbol = symbol;
            o.Qty = qty;
            o.BuySell = buySell;
            o.OpenClose = openClose;
            if (!string.IsNullOrEmpty(closeTradeId))
            {
                o.Memo = "Close:" + closeTradeId + ";";
            }
            return o;
        }

        private static string NewGroup()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
