/*
 * Turns trading-panel requests into OrderBooks and ITSService calls for the logged-in account,
 * reading its credentials, session key and counterparty from AppInfo. PlaceShortcutOrder builds a
 * market order and sends it through PlaceOrder, which routes by DealType. Chase orders go from
 * OrderCatchUpQuery through TradeInfoBuildAdjunct to PlaceOrderForCUR, which cancels and then
 * re-places each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Enums;
using log4net;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Commands
{
    /// <summary>
    /// 交易面板命令: orders, cancels and chase orders of the logged-in account, sent through
    /// OrderBooks and ITSService. Called from background threads.
    /// </summary>
    public class HomeCommand
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly HomeCommand instance = new HomeCommand();

        public static HomeCommand Instance()
        {
            return instance;
        }

        /// <summary>
        /// 快捷下单: reCount market orders of handNumber lots at the current quote ("1" buy / open,
        /// "2" sell / close). The product is given by its symbol or by the name the product list
        /// shows. Returns Str.PlaceOrderSucc once they are sent, else the reason.
        /// </summary>
        public string PlaceShortcutOrder(string stockSymbol, string buyOrSell, string openOrClose, uint handNumber, string reCount, string traceDirection)
        {
            // A symbol with no stored quote is taken as a display name: the first listed symbol
            // whose quote has that NameCN wins, so two products sharing a name resolve to the one
            // quoted first.
            SubPriceResultObject price = PriceList.Instance().GetPrice(stockSymbol) ?? PriceList.Instance().GetSymbolList()
                .Select(symbol => PriceList.Instance().GetPrice(symbol)).FirstOrDefault(p => p.NameCN == stockSymbol);
            if (price == null)
            {
                return Str.JC_InstrumentCodeIsInvalid;
            }
            int count;
            // reCount must parse as a positive integer; "0", "-1" or "abc" return the hand-number
            // error before anything is sent.
            if (!int.TryParse(reCount, out count) || count <= 0)
            {
                return Str.JC_HandNumberIsInvalid;
            }
            // Any buyOrSell other than "1" means sell, and any openOrClose other than "1" means
            // close.
            PlaceOrder order = Commands.PlaceOrder.AtMarket(price, buyOrSell == "1" ? EBuySell.Buy : EBuySell.Sell, openOrClose == "1" ? EOpenClose.Open : EOpenClose.Close, (int)handNumber);
            // The one order object, priced once, is sent count times; reCount "3" sends three
            // identical market orders at the same quote.
            for (int i = 0; i < count; i++)
            {
                PlaceOrder(order);
            }
            return Str.PlaceOrderSucc;
        }

        public void PlaceOrder(PlaceOrder order)
        {
            // Credentials and session key are read on every call, so an order placed after a fresh
            // login uses the new session.
            AppInfo app = AppInfo.Instance();
            string user = app.Login.Username;
            string password = app.Login.Password;
            string sessionKey = app.LoginResult.SessionKey;
            log.InfoFormat("PlaceOrder: {0},{1},{2},{3},Qty:{4},Price:{5}", order.DealType, order.StockSymbol, order.BuySell, order.OpenClose, order.Qty, order.Price);
            // Limit opens carry their stop prices, trace orders map Buy to Up and Sell to Down,
            // and stop-gain/loss closes carry the trade they close. Every other type, MarketOrder
            // included, goes out as a market order.
            switch (order.DealType)
            {
                case EDealType.LimitOrder:
                    OrderBooks.Instance().PlaceLimitOpenOrder(user, password, sessionKey, app.CounterParty, order.StockSymbol, order.Qty, order.Price, order.BuySell, order.StopGainPrice, order.StopLossPrice);
                    break;
                case EDealType.TraceOrder:
                    OrderBooks.Instance().PlaceTraceOrder(user, password, sessionKey, app.CounterParty, order.StockSymbol, order.BuySell == EBuySell.Buy ? EUpDown.Up : EUpDown.Down, order.Qty, order.Price, order.MaxDeltaPrice);
                    break;
                case EDealType.StopGainLossOrder:
                    OrderBooks.Instance().PlaceStopGainLossCloseOrder(user, password, sessionKey, app.CounterParty, order.StockSymbol, order.Qty, order.StopGainPrice, order.StopLossPrice, order.BuySell, order.CloseTradeId);
                    break;
                default:
                    // PlaceMarketOrder takes the price before the quantity, unlike the limit call.
                    OrderBooks.Instance().PlaceMarketOrder(user, password, sessionKey, app.CounterParty, order.StockSymbol, order.Price, order.Qty, order.BuySell, order.OpenClose, order.CloseTradeId, order.MaxDeltaPrice);
                    break;
            }
        }

        public void RegOrderCancel(List<OrderBooksResultObjectVO> orders)
        {
            // Each grid row is unwrapped to the OrderBookObject it was built from.
            RegOrderCancel(orders.ConvertAll(order => order.RawOrder));
        }

        public void RegOrderCancel(List<OrderBookObject> orders)
        {
            foreach (OrderBookObject order in orders)
            {
                // Each order gets one cancel request carrying all of its CancelIds, with the
                // username and password but no session key.
                OrderBooks.Instance().CancelOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password, order.CancelIds, "Manual Cancelled");
            }
        }

        /// <summary>
        /// 追单: chases the given pending orders, or every pending order when given null.
        /// </summary>
        public void OrderCatchUpQuery(List<OrderBookObject> orders)
        {
            // With null, the whole LimitOrder list goes on, and InitOrderCatchUp keeps only the
            // UnCompleted orders that have a quote.
            if (orders == null)
            {
                orders = OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder);
            }
            List<PlaceOrder> chase = TradeInfoBuildAdjunct.Instance().InitOrderCatchUp(orders);
            if (chase == null)
            {
                log.Info("OrderCatchUpQuery: no pending order to chase");
                return;
            }
            PlaceOrderForCUR(chase);
        }

        /// <summary>
        /// Cancels each chased order and places its replacement.
        /// </summary>
        public PlaceOrderObjectResult PlaceOrderForCUR(List<PlaceOrder> chase)
        {
            try
            {
                // Each order's cancel is sent before its replacement. An exception stops the loop
                // midway, leaving earlier orders replaced and later ones untouched.
                foreach (PlaceOrder order in chase)
                {
                    OrderBooks.Instance().CancelOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password, order.CancelIds, "Manual Cancelled");
                    PlaceOrder(order);
                }
                // PlacePending only says that every cancel and placement was sent without an
                // exception.
                return new PlaceOrderObjectResult { Result = ResultType.PlacePending };
            }
            catch (Exception ex)
            {
                log.Error("PlaceOrderForCUR", ex);
                return new PlaceOrderObjectResult { Result = ResultType.Failed, ErrMessage = ex.Message };
            }
        }

        /// <summary>
        /// 现货买卖: refreshes the account, funds and positions before the dialog opens.
        /// </summary>
        public void BeforeInitSpotTraderDialog()
        {
            string user = AppInfo.Instance().Login.Username;
            ITSService.Instance().GetAccountBasic(user);
            ITSService.Instance().GetAccountCaptial(user);
            ITSService.Instance().GetAccountPosition(user);
        }
    }
}
