using System.Collections.Generic;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;

namespace Torravo.Client.Trader.Commands
{
    /// <summary>
    /// Builds order requests from the rows of the order grid.
    /// </summary>
    public class TradeInfoBuildAdjunct
    {
        private static readonly TradeInfoBuildAdjunct instance = new TradeInfoBuildAdjunct();

        public static TradeInfoBuildAdjunct Instance()
        {
            return instance;
        }

        /// <summary>
        /// 追单: each pending order is cancelled and placed again at market at the current quote
        /// (Buy for a buy, Sell for a sell). Null when no selected order is pending with a quote.
        /// </summary>
        public List<PlaceOrder> InitOrderCatchUp(List<OrderBooksResultObjectVO> orders)
        {
            return InitOrderCatchUp(orders.ConvertAll(order => order.RawOrder));
        }

        public List<PlaceOrder> InitOrderCatchUp(List<OrderBookObject> orders)
        {
            List<PlaceOrder> chase = new List<PlaceOrder>();
            foreach (OrderBookObject raw in orders)
            {
                SubPriceResultObject price = PriceList.Instance().GetPrice(raw.StockSymbol);
                if (price == null || raw.Status != EOrderStatus.UnCompleted)
                {
                    continue;
                }
                PlaceOrder order = PlaceOrder.AtMarket(price, raw.BuySell, raw.OpenClose, raw.Qty);
                order.CancelIds = raw.CancelIds;
                chase.Add(order);
            }
            return chase.Count == 0 ? null : chase;
        }
    }
}
