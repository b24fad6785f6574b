using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
        public readonly StandInData Data = StandInData.Load(StandInData.DefaultFolder);
        public readonly SsmServer Ssm;
        public readonly DdsServer Dds;
        public readonly ItsServer Its;
        public readonly HttpServer Http;
        public readonly PriceBoard Board;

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

        public void Dispose()
        {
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
        private const string User = "zhang", Password = "zhang123", Broker = "B002";
        private static readonly object Book = new object();
        private static LoginResultObject login;
        private static int connectedPort;
        private static ErrorResultObject lastError;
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
            ManualResetEvent done = new ManualResetEvent(false);
            SSMService.Instance().OnLoginResult = r => { login = r; done.Set(); };
            SSMService.Instance().Disconnect();
            SSMService.Instance().Login("127.0.0.1", ssmPort, User, Password, "127.0.0.1");
            Assert.True(done.WaitOne(10000));
            its.OnOrderBook = o => { lock (Book) { OrderBooks.Instance().AddOrderBook(o); HoldDetail.Instance().AddOrderBook(o); } };
            its.OnAccountPositionResult = HoldPosition.Instance().AddPosition;
            its.OnErrorResult = e => lastError = e;
            done.Reset();
            its.OnAccountBasicResult = b => done.Set();
            its.Login("127.0.0.1", itsPort, login);
            for (int i = 0; i < 50 && !done.WaitOne(200); i++) its.GetAccountBasic(User);
            connectedPort = itsPort;
        }

        private static OrderBookObject Until(Func<OrderBookObject, bool> match)
        {
            for (int i = 0; i < 500; i++)
            {
                lock (Book)
                {
                    OrderBookObject o = OrderBooks.Instance().GetList(OrderBooks.SearchType.All).FirstOrDefault(match);
                    if (o != null) return o;
                }
                Thread.Sleep(20);
            }
            throw new TimeoutException("no such order");
        }

        private static AccountPositionResultObject Position(string symbol, int longQty)
        {
            for (int i = 0; i < 500; i++)
            {
                AccountPositionResultObject p = HoldPosition.Instance().GetPosition(symbol);
                if ((p == null ? 0 : p.LongPosition) == longQty) return p;
                Thread.Sleep(20);
            }
            throw new TimeoutException("no such position");
        }

        [Fact]
        public void MarketOpenFillsAtTheBuyQuoteIntoACompletedEntryAndAHolding()
        {
            servers.Board.Set("AG", 4520);
            OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "AG", 4518, 2, EBuySell.Buy, EOpenClose.Open, null);
            OrderBookObject o = Until(x => x.StockSymbol == "AG" && x.Status == EOrderStatus.Completed);
            Assert.Equal(EDealType.MarketOrder, o.DealType);
            Assert.Equal(servers.Board.Find("AG").Buy, o.Price);
            Assert.Equal(o.Price, Position("AG", 2).LongAvgPrice);
            Assert.Contains(HoldDetail.Instance().GetGroupList(), g => g.InternalId == o.OrderNumber && g.HoldQty == 2);
        }

        [Fact]
        public void LimitOrderWaitsUntilCancelled()
        {
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "AU", 1, 390, EBuySell.Buy);
            OrderBookObject o = Until(x => x.StockSymbol == "AU");
            Assert.Equal(EOrderStatus.UnCompleted, o.Status);
            lock (Book) Assert.Contains(o, OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder));
            OrderBooks.Instance().CancelOrder(User, Password, o.CancelIds, "Manual Cancelled");
            Until(x => x == o && x.Status == EOrderStatus.Canceled);
            lock (Book) Assert.DoesNotContain(o, OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder));
        }

        [Fact]
        public void ChangedLimitOrderFillsAtItsNewPrice()
        {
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
            servers.Board.Set("PT", 215.3f);
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "PT", 1, 210, EBuySell.Buy, 220, 205);
            OrderBookObject group = Until(x => x.StockSymbol == "PT" && x.AllOrder.Count == 3);
            Assert.Equal(EDealType.StopGainLossOrder, group.DealType);
            Assert.Equal(new[] { 210f, 220f, 205f }, new[] { group.DelegatePrice, group.StopGainPrice, group.StopLossPrice });
            Assert.Equal(EOrderStatus.UnCompleted, group.Status);

            servers.Board.Set("PT", 209.5f);
            OrderBookObject opening = Until(x => x.StockSymbol == "PT" && x.DealType == EDealType.LimitOrder && x.Status == EOrderStatus.Completed);
            Assert.Equal(servers.Board.Find("PT").Buy, opening.Price);
            Assert.True(group.OpenLimitDone);
            Assert.Equal(EBuySell.Sell, group.BuySell);
            Assert.Equal(2, group.AllOrder.Count);
            Position("PT", 1);

            servers.Board.Set("PT", 221);
            Until(x => x == group && x.Status == EOrderStatus.Completed);
            Assert.Contains(group.AllOrder.Values, x => x.Status == EOrderStatus.Canceled);
            Position("PT", 0);
        }

        [Fact]
        public void TraceOrderFillsOnlyWithinItsToleranceOfTheTrigger()
        {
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
            OrderBooks.Instance().PlaceMarketOrder(User, "wrong", login.SessionKey, Broker, "AG", 4518, 1, EBuySell.Buy, EOpenClose.Open, null);
            for (int i = 0; i < 500 && lastError == null; i++) Thread.Sleep(20);
            Assert.Equal(123, lastError.ErrorCode);
        }

        /// <summary>
        /// A deposit, an open, a part close of it and a pending limit order show in the five lists.
        /// </summary>
        [Fact]
        public void ReportListsComeFromTheLedger()
        {
            ITSService.Instance().PlaceOrder(new OrderObject
            {
                StockSymbol = "CNY", LimitedPrice = 5000, Qty = 1, AccountId = User, AccountPassword = "888888",
                BuySell = EBuySell.Sell, OpenClose = EOpenClose.Open, SessionKey = login.SessionKey, CounterParty = Broker
            });
            OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "AL", 18760, 2, EBuySell.Buy, EOpenClose.Open, null);
            OrderBookObject open = Until(x => x.StockSymbol == "AL" && x.Status == EOrderStatus.Completed);
            Position("AL", 2);
            OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "AL", 18760, 1, EBuySell.Sell, EOpenClose.Close, open.OrderNumber);
            OrderBooks.Instance().PlaceLimitOpenOrder(User, Password, login.SessionKey, Broker, "AL", 1, 10000, EBuySell.Buy);
            OrderBookObject close = Until(x => x.StockSymbol == "AL" && x.OpenClose == EOpenClose.Close && x.Status == EOrderStatus.Completed);
            Until(x => x.StockSymbol == "AL" && x.Status == EOrderStatus.UnCompleted);
            Until(x => x.StockSymbol == "CNY" && x.Status == EOrderStatus.Completed);

            ReportService reports = ReportService.Instance();
            reports.Connect("http://127.0.0.1:" + servers.Http.Port + "/report");
            string today = DateTime.Today.ToString("yyyy/MM/dd");
            Assert.Equal(5000, reports.GetBalanceList(User, today, today).ClientBalance.Single().Deposit);
            Assert.Contains(reports.GetCashFlowList(User, today, today).CashFlowQuery, c => c.VoucherType == "PL" && c.Reference == close.OrderNumber);
            Assert.Contains(reports.GetOpenPositionList(User, today, today).OpenPositionQuery, p => p.OrderNo == open.OrderNumber && p.BQty == 1);
            Assert.Contains(reports.GetClosePositionList(User, today, today).ClosePositionQuery, p => p.OpenOrderNo == open.OrderNumber && p.OffsetBS == 1 && p.SQty == 1);
            Assert.Contains(reports.GetLimitOrderList(User, today, today).LimitOrderQuery, p => p.ProductCode == "AL" && p.LimitPrice == 10000 && p.DealStatus == 0);
            Assert.ThrowsAny<Exception>(() => reports.GetBalanceList("nobody", today, today));
        }

        /// <summary>
        /// The stand-in program, started as a user starts it, fills an order placed through
        /// OrderBooks.
        /// </summary>
        [Fact]
        public void StandInProgramFillsAnOrder()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorravoServers.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            using (Process process = Process.Start(info))
            {
                try
                {
                    Assert.StartsWith("Torravo stand-in servers", process.StandardOutput.ReadLine());
                    Connect(port, port + 2);
                    OrderBooks.Instance().PlaceMarketOrder(User, Password, login.SessionKey, Broker, "CU", 68450, 1, EBuySell.Sell, EOpenClose.Open, null);
                    OrderBookObject o = Until(x => x.StockSymbol == "CU" && x.Status == EOrderStatus.Completed);
                    Assert.Equal(EBuySell.Sell, o.BuySell);
                }
                finally
                {
                    connectedPort = 0;
                    ITSService.Instance().Disconnect();
                    process.StandardInput.WriteLine();
                    process.WaitForExit(10000);
                }
            }
        }
    }
}
