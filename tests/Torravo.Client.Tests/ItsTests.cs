/*
 * Runs the trading client's services against servers started on free ports and follows each order
 * kind the whole way: placed through OrderBooks, reported by the ITS, and joined into OrderBooks,
 * HoldDetail and HoldPosition. StandIns starts the SSM, DDS, ITS and HTTP servers once for the
 * collection, and on Dispose disconnects the client singletons before stopping them. ItsTests logs
 * in as one user once per ITS port and waits on the shared books with Until, which polls for about
 * ten seconds and then asserts. Tests move prices with the server's PriceBoard and expect fills at
 * the new Buy quote.
 */
using System;
using System.Linq;
using System.Threading;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using TorravoServers;
using Xunit;

namespace Torravo.Client.Tests
{
    /// <summary>
    /// The stand-ins on free ports, started once for every test class of the "servers" collection.
    /// </summary>
    public class StandIns : IDisposable
    {
        /// <summary>
        /// Loaded by a field initializer, which runs before the constructor passes the data to each
        /// server.
        /// </summary>
        public readonly StandInData Data = StandInData.Load(StandInData.DefaultFolder);
        public readonly SsmServer Ssm;
        public readonly DdsServer Dds;
        public readonly ItsServer Its;
        public readonly HttpServer Http;
        public readonly PriceBoard Board;

        /// <summary>
        /// Port 0 lets each server take a free port, which the tests read back from its Port
        /// property. DDS and ITS receive the SSM and HTTP receives the ITS, so each is created
        /// after the servers it is given.
        /// </summary>
        public StandIns()
        {
            Ssm = new SsmServer(Data);
            Ssm.Start(0);
            Dds = new DdsServer(Data, Ssm, 50, 5);
            Dds.Start(0);
            Its = new ItsServer(Data, StandInData.DefaultFolder, Ssm, 20);
            Its.Start(0);
            Http = new HttpServer(Its, StandInData.DefaultFolder);
            Http.Start(0);
            Board = PriceBoard.For(Data);
        }

        /// <summary>
        /// Client connections are closed before the servers stop.
        /// </summary>
        public void Dispose()
        {
            SSMService.Instance().Disconnect();
            DDSService.Instance().Disconnect();
            ITSService.Instance().Disconnect();
            Ssm.Stop();
            Dds.Stop();
            Its.Stop();
            Http.Stop();
        }
    }

    /// <summary>
    /// The server tests share the service singletons, so they run one after the other.
    /// </summary>
    [CollectionDefinition("servers")]
    public class ServersCollection : ICollectionFixture<StandIns>
    {
    }

    /// <summary>
    /// Orders go through OrderBooks and ITSService to the ITS stand-in, and its reports come back
    /// into OrderBooks, HoldDetail and HoldPosition as HomeUI joins them. Each test trades a symbol
    /// of its own.
    /// </summary>
    [Collection("servers")]
    public class ItsTests
    {
        /// <summary>
        /// ItsTests trade as this user, while HomeCommandTests use another account.
        /// </summary>
        private const string User = "zhang", Password = "zhang123", Broker = "B002";
        /// <summary>
        /// Taken by the report callback and by every read of OrderBooks in these tests.
        /// </summary>
        private static readonly object Book = new object();
        private static LoginResultObject login;
        /// <summary>
        /// Static because xUnit builds an instance for each test; Connect skips its work while this
        /// equals the ITS port.
        /// </summary>
        private static int connectedPort;
        /// <summary>
        /// Set by the error callbacks. Tests reset them to null before the action they check.
        /// </summary>
        private static ErrorResultObject lastError;
        private static OrderBookErrorObject lastOrderError;
        private readonly StandIns servers;

        public ItsTests(StandIns servers)
        {
            this.servers = servers;
            Connect(servers.Ssm.Port, servers.Its.Port);
        }

        /// <summary>
        /// Logs in at the SSM and then at the ITS, once for each ITS; the ITS is ready once it
        /// answers a query.
        /// </summary>
        private static void Connect(int ssmPort, int itsPort)
        {
            if (connectedPort == itsPort) return;
            ITSService its = ITSService.Instance();
            its.Disconnect();
            login = SsmLogin(ssmPort);
            ManualResetEvent done = new ManualResetEvent(false);
            // Each report updates the order list and the holding detail under one lock, so a test
            // never sees one updated without the other.
            its.OnOrderBook = o => { lock (Book) { OrderBooks.Instance().AddOrderBook(o); HoldDetail.Instance().AddOrderBook(o); } };
            its.OnAccountPositionResult = HoldPosition.Instance().AddPosition;
            its.OnErrorResult = e => lastError = e;
            its.OnOrderBookError = e => lastOrderError = e;
            // The first account answer marks the ITS login as done. The query is repeated up to 50
            // times at 200 ms.
            its.OnAccountBasicResult = b => done.Set();
            its.Login("127.0.0.1", itsPort, login);
            for (int i = 0; i < 50 && !done.WaitOne(200); i++) its.GetAccountBasic(User);
            connectedPort = itsPort;
        }

        private static LoginResultObject SsmLogin(int ssmPort)
        {
            LoginResultObject result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is set before Disconnect and Login so a quick reply still reaches it.
            // The login must answer within 10 seconds.
            SSMService.Instance().OnLoginResult = r => { result = r; done.Set(); };
            SSMService.Instance().Disconnect();
            SSMService.Instance().Login("127.0.0.1", ssmPort, User, Password, "127.0.0.1");
            Assert.True(done.WaitOne(10000));
            return result;
        }

        private static void Until(Func<bool> condition)
        {
            // Polls up to 500 times at 20 ms, about 10 seconds, then checks once more so that a
            // timeout fails the test.
            for (int i = 0; i < 500 && !condition(); i++) Thread.Sleep(20);
            Assert.True(condition());
        }

        private static OrderBookObject Until(Func<OrderBookObject, bool> match)
        {
            OrderBookObject found = null;
            Until(() => { lock (Book) return (found = OrderBooks.Instance().GetList(OrderBooks.SearchType.All).FirstOrDefault(match)) != null; });
            return found;
        }

        private static AccountPositionResultObject Position(string symbol, int longQty)
        {
            // A missing position counts as long 0, so waiting for 0 also passes once the position
            // has been dropped.
            Until(() => (HoldPosition.Instance().GetPosition(symbol) ?? new AccountPositionResultObject()).LongPosition == longQty);
            return HoldPosition.Instance().GetPosition(symbol);
        }

        [Fact]
        public void MarketOpenFillsAtTheBuyQuoteIntoACompletedEntryAndAHolding()
        {
            // The quote is set before the order so the fill price is known. A buy fills at the
            // board's Buy quote, which must also become the average price of the long of 2 and of
            // the holding keyed by the order number.
            servers.Board.Set("AG", 4520);
            OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "AG", servers.Board.Find("AG").Buy, 2, EBuySell.Buy, EOpenClose.Open, null);
            OrderBookObject o = Until(x => x.StockSymbol == "AG" && x.Status == EOrderStatus.Completed);
            Assert.Equal(EDealType.MarketOrder, o.DealType);
            Assert.Equal(servers.Board.Find("AG").Buy, o.Price);
            Assert.Equal(o.Price, Position("AG", 2).LongAvgPrice);
            Assert.Contains(HoldDetail.Instance().GetGroupList(), g => g.InternalId == o.OrderNumber && g.HoldQty == 2);
        }

        /// <summary>
        /// The client cancels each leg of the group; the opening leg's cancel takes its stops with
        /// it, and the cancels of those legs bring no error.
        /// </summary>
        [Fact]
        public void LimitOrderWithStopsWaitsUntilCancelled()
        {
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "AU", 1, 390, EBuySell.Buy, 400, 380);
            // The opening leg, stop gain and stop loss arrive as one entry with three orders in
            // AllOrder, listed as a limit order while pending.
            OrderBookObject o = Until(x => x.StockSymbol == "AU" && x.AllOrder.Count == 3);
            Assert.Equal(EOrderStatus.UnCompleted, o.Status);
            lock (Book) Assert.Contains(o, OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder));
            lastOrderError = null;
            OrderBooks.Instance().CancelOrder(User, Password, o.CancelIds, "Manual Cancelled");
            // An account query sent after the cancel marks the point at which no order error is
            // expected. Its handler replaces the one Connect installed.
            ManualResetEvent answered = new ManualResetEvent(false);
            ITSService.Instance().OnAccountBasicResult = b => answered.Set();
            ITSService.Instance().GetAccountBasic(User);
            Assert.True(answered.WaitOne(10000));
            Assert.Null(lastOrderError);
            // Every leg then reports Canceled, and the entry leaves the limit order list.
            Until(x => x == o && x.Status == EOrderStatus.Canceled);
            Assert.All(o.AllOrder.Values, x => Assert.Equal(EOrderStatus.Canceled, x.Status));
            lock (Book) Assert.DoesNotContain(o, OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder));
        }

        [Fact]
        public void ChangedLimitOrderFillsAtItsNewPrice()
        {
            // Placed at 120000 and changed to 121000 before the quote moves. The board's 120500 is
            // above the first price and below the new one, so only the change lets the buy fill.
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "NI", 1, 120000, EBuySell.Buy);
            OrderBookObject o = Until(x => x.StockSymbol == "NI");
            OrderBooks.Instance().ChangeOrder(User, Password, login.SessionKey, o.OrderNumber, 121000, 1);
            Until(x => x == o && x.DelegatePrice == 121000);
            servers.Board.Set("NI", 120500);
            Until(x => x == o && x.Status == EOrderStatus.Completed);
            Assert.Equal(servers.Board.Find("NI").Buy, o.Price);
        }

        /// <summary>
        /// The three legs are one entry until the opening leg fills; that leg then becomes a
        /// limit entry of its own and the entry closes the holding, until one stop fills and the
        /// other is cancelled with it.
        /// </summary>
        [Fact]
        public void LimitOpenWithStopsIsOneEntrySplitWhenTheOpeningFills()
        {
            // The quote starts at 215.3, above the buy limit of 210, so the opening leg waits; the
            // stops are 220 and 205.
            servers.Board.Set("PT", 215.3f);
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "PT", 1, 210, EBuySell.Buy, 220, 205);
            OrderBookObject group = Until(x => x.StockSymbol == "PT" && x.AllOrder.Count == 3);
            Assert.Equal(EDealType.StopGainLossOrder, group.DealType);
            Assert.Equal(new[] { 210f, 220f, 205f }, new[] { group.DelegatePrice, group.StopGainPrice, group.StopLossPrice });
            Assert.Equal(EOrderStatus.UnCompleted, group.Status);

            // At 209.5 the opening fills. The entry then turns to the sell side with the two stop
            // legs and closes the holding of 1.
            servers.Board.Set("PT", 209.5f);
            OrderBookObject opening = Until(x => x.StockSymbol == "PT" && x.DealType == EDealType.LimitOrder && x.Status == EOrderStatus.Completed);
            Assert.Equal(servers.Board.Find("PT").Buy, opening.Price);
            Assert.True(group.OpenLimitDone);
            Assert.Equal(EBuySell.Sell, group.BuySell);
            Assert.Equal(2, group.AllOrder.Count);
            Position("PT", 1);

            // At 221, above the stop gain of 220, that leg fills and the stop loss is cancelled,
            // and the holding drops to 0.
            servers.Board.Set("PT", 221);
            Until(x => x == group && x.Status == EOrderStatus.Completed);
            Assert.Contains(group.AllOrder.Values, x => x.Status == EOrderStatus.Canceled);
            Position("PT", 0);
        }

        [Fact]
        public void TraceOrderFillsOnlyWithinItsToleranceOfTheTrigger()
        {
            // An up trigger at 400 with tolerance 2. At 405 the quote is 5 past the trigger, more
            // than 2, so the order is still pending after 200 ms. At 401 it is within 2 and fills
            // at the Buy quote.
            OrderBooks.Instance().PlaceTraceOrder(User, Password, login.SessionKey, Broker, "PD", EUpDown.Up, 1, 400, 2);
            OrderBookObject o = Until(x => x.StockSymbol == "PD");
            Assert.Equal(EDealType.TraceOrder, o.DealType);
            Assert.Equal(2f, o.MaxDeltaPrice);
            servers.Board.Set("PD", 405);
            Thread.Sleep(200);
            Assert.Equal(EOrderStatus.UnCompleted, o.Status);
            servers.Board.Set("PD", 401);
            Until(x => x == o && x.Status == EOrderStatus.Completed);
            Assert.Equal(servers.Board.Find("PD").Buy, o.Price);
        }

        [Fact]
        public void WrongAccountPasswordIsRefusedWithError123()
        {
            lastError = null;
            // The same kind of order with a wrong account password; the ITS is expected to answer
            // with error code 123.
            OrderBooks.Instance().PlaceMarketOrder(User, "wrong", login.SessionKey, Broker, "AG", 4518, 1, EBuySell.Buy, EOpenClose.Open, null);
            Until(() => lastError != null);
            Assert.Equal(123, lastError.ErrorCode);
        }

        /// <summary>
        /// A login of the same user elsewhere logs out this one, which monitors force logout.
        /// </summary>
        [Fact]
        public void AccountQueriesAndForceLogoutComeBackParsed()
        {
            ITSService its = ITSService.Instance();
            AccountCaptialResultObject capital = null;
            SummaryITSResultObject summary = null;
            LogoutForceResultObject force = null;
            var notices = new System.Collections.Concurrent.ConcurrentBag<QueryAnnounceResultObject>();
            its.OnAccountCaptialResult = r => capital = r;
            its.OnSummaryITSResult = r => summary = r;
            its.OnAnnouncementResult = notices.Add;
            its.OnLogoutForceResult = r => force = r;
            // Force logout is watched with this login's device key. The account, notice and
            // summary queries go out together and come back through their handlers.
            its.MonitorForceLogout(login.DeviceStateKey);
            its.GetAccountCaptial(User);
            its.QueryAnnouncement(Broker, "", "", "", "");
            its.GetSummaryITS();
            Until(() => summary != null && capital != null);
            Assert.True(summary.Tradable);
            Assert.True(capital.NetEquity > 0 && capital.TradeLimit <= capital.NetEquity);
            // Checks notices from the server's data: one title is expected to come back valid, and
            // another not to come back at all.
            Assert.Contains(notices, n => n.Valid && n.Title == "经纪商公告");
            Assert.DoesNotContain(notices, n => n.Title == "保证金调整");

            // A second SSM login of the same user, verified at the ITS over a raw Connector once
            // it connects, brings the force logout of the first session. SsmLogin also replaces
            // SSMService's login handler and reconnects it.
            LoginResultObject second = SsmLogin(servers.Ssm.Port);
            Connector other = new Connector(true);
            other.OnMessage += d => { if (d.Event == ConnectorEvent.Connected) other.Send(new VerifyObject { Session = second.Session, UserNO = second.UserNO }.ToString()); };
            other.Connect("127.0.0.1", servers.Its.Port);
            Until(() => force != null);
            other.Disconnect();
            Assert.True(LogoutForceResultObject.ForceLogout(login.Session, force));
        }

        /// <summary>
        /// A deposit, an open, a part close of it and a pending limit order show in the five lists.
        /// </summary>
        [Fact]
        public void ReportListsComeFromTheLedger()
        {
            // A sell open of CNY for 5000, which the balance report is expected to show as a
            // deposit of 5000.
            ITSService.Instance().PlaceOrder(new OrderObject
            {
                StockSymbol = "CNY", LimitedPrice = 5000, Qty = 1, AccountId = User, AccountPassword = "888888",
                BuySell = EBuySell.Sell, OpenClose = EOpenClose.Open, SessionKey = login.SessionKey, CounterParty = Broker
            });
            OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "AL", 18760, 2, EBuySell.Buy, EOpenClose.Open, null);
            OrderBookObject open = Until(x => x.StockSymbol == "AL" && x.Status == EOrderStatus.Completed);
            Position("AL", 2);
            // Closes 1 of the 2 lots by naming the open order, then leaves a buy limit at 10000
            // pending, far under the 18760 the orders use.
            OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "AL", 18760, 1, EBuySell.Sell, EOpenClose.Close, open.OrderNumber);
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "AL", 1, 10000, EBuySell.Buy);
            OrderBookObject close = Until(x => x.StockSymbol == "AL" && x.OpenClose == EOpenClose.Close && x.Status == EOrderStatus.Completed);
            Until(x => x.StockSymbol == "AL" && x.Status == EOrderStatus.UnCompleted);
            Until(x => x.StockSymbol == "CNY" && x.Status == EOrderStatus.Completed);

            // Reads the lists over HTTP for today, written as yyyy/MM/dd. It checks the deposit, a
            // PL cash flow referencing the close, the open position with 1 lot left, the close
            // against the open order, and the pending limit with status 0.
            ReportService reports = ReportService.Instance();
            reports.Connect("http://127.0.0.1:" + servers.Http.Port + "/report");
            string today = DateTime.Today.ToString("yyyy/MM/dd");
            Assert.Equal(5000, reports.GetBalanceList(User, today, today).ClientBalance.Single().Deposit);
            Assert.Contains(reports.GetCashFlowList(User, today, today).CashFlowQuery, c => c.VoucherType == "PL" && c.Reference == close.OrderNumber);
            Assert.Contains(reports.GetOpenPositionList(User, today, today).OpenPositionQuery, p => p.OrderNo == open.OrderNumber && p.BQty == 1);
            Assert.Contains(reports.GetClosePositionList(User, today, today).ClosePositionQuery, p => p.OpenOrderNo == open.OrderNumber && p.OffsetBS == 1 && p.SQty == 1);
            Assert.Contains(reports.GetLimitOrderList(User, today, today).LimitOrderQuery, p => p.ProductCode == "AL" && p.LimitPrice == 10000 && p.DealStatus == 0);
            // An account the server doesn't know makes the report call throw.
            Assert.ThrowsAny<Exception>(() => reports.GetBalanceList("nobody", today, today));
        }
    }
}
