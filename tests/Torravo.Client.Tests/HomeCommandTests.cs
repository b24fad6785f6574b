/*
 * Drives HomeCommand against the running servers and checks the order reports that come back, and
 * also checks that filter templates and order settings survive a save and a reload. The
 * constructor logs in once per ITS server: first at the SSM, by writing the login line over a raw
 * TCP connection, and then at the ITS. It also routes every report into OrderBooks under Sync.
 * Tests place orders through Placed, which remembers the ids already in the book so that only a
 * new report can match, and Await polls the book until that report shows up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Commands;
using Torravo.Client.Trader.Util;
using TorravoServers;
using Xunit;

namespace Torravo.Client.Tests
{
    /// <summary>
    /// HomeCommand sends for account "demo" (ItsTests trade as "zhang"); its reports go into
    /// OrderBooks as HomeUI puts them there. Orders are told apart by the ids they get.
    /// </summary>
    [Collection("servers")]
    public class HomeCommandTests
    {
        /// <summary>
        /// Taken both by the report callback and by Book, so reading the list never overlaps an
        /// insert.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Static because xUnit makes a new instance for each test. When it equals the current ITS
        /// port, the login below has already been done.
        /// </summary>
        private static int connectedPort;
        private readonly StandIns servers;

        public HomeCommandTests(StandIns servers)
        {
            this.servers = servers;
            if (connectedPort == servers.Its.Port) return;
            LoginObject user = new LoginObject { Username = "demo", Password = "demo123", TargetIP = "127.0.0.1", TargetPort = servers.Ssm.Port.ToString(), LocalIP = "127.0.0.1" };
            using (TcpClient client = new TcpClient("127.0.0.1", servers.Ssm.Port))
            {
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                StreamReader reader = new StreamReader(client.GetStream());
                writer.WriteLine(user.ToString());
                string line;
                // Skips lines until the one whose command is the session reply, and parses that
                // line into the login result used for the ITS login.
                while (MessageParser.ParseCommand(line = reader.ReadLine()) != MessageHeader.CMD_Session) { }
                AppInfo.Instance().LoginResult = LoginResultObject.Parse(line);
            }
            AppInfo.Instance().Login = user;
            ITSService its = ITSService.Instance();
            // Drops any earlier ITS connection, such as one ItsTests left under another user,
            // before logging in as demo.
            its.Disconnect();
            its.OnOrderBook = o => { lock (Sync) OrderBooks.Instance().AddOrderBook(o); };
            ManualResetEvent verified = new ManualResetEvent(false);
            its.OnAccountBasicResult = r => verified.Set();
            its.Login("127.0.0.1", servers.Its.Port, AppInfo.Instance().LoginResult);
            // Asks for the account up to 50 times, waiting 200 ms each time, about 10 seconds in
            // all. The first answer shows the ITS accepted the login.
            for (int i = 0; i < 50 && !verified.WaitOne(200); i++)
            {
                its.GetAccountBasic("demo");
            }
            connectedPort = servers.Its.Port;
        }

        /// <summary>
        /// Runs the command and waits for the report of a new order that matches.
        /// </summary>
        private static OrderBookObject Placed(Action command, Func<OrderBookObject, bool> match)
        {
            // Ids already in the book are excluded because earlier tests leave their orders in the
            // shared book.
            HashSet<string> known = new HashSet<string>(Book().Select(o => o.OrderId));
            command();
            return Await(o => !known.Contains(o.OrderId) && match(o));
        }

        private static List<OrderBookObject> Book()
        {
            lock (Sync) return OrderBooks.Instance().GetList(OrderBooks.SearchType.All);
        }

        private static OrderBookObject Await(Func<OrderBookObject, bool> match)
        {
            // Polls 100 times at 100 ms, about 10 seconds, before giving up with a
            // TimeoutException.
            for (int i = 0; i < 100; i++)
            {
                OrderBookObject o = Book().FirstOrDefault(match);
                if (o != null) return o;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no order report");
        }

        private PlaceOrder Order(string symbol, EDealType kind, float offset)
        {
            // Copies the server's quote into PriceList so client-side checks see the same prices
            // as the server. The order's price is the Buy quote plus the offset.
            Quote q = servers.Board.Find(symbol);
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = symbol, Buy = q.Buy, Sell = q.Sell });
            return new PlaceOrder { StockSymbol = symbol, BuySell = EBuySell.Buy, OpenClose = EOpenClose.Open, DealType = kind, Qty = 1, Price = q.Buy + offset, CloseTradeId = "" };
        }

        /// <summary>
        /// A market order at the quote fills at once. A limit 50 under Buy and a trace order 50
        /// over it both stay pending.
        /// </summary>
        [Theory]
        [InlineData(EDealType.MarketOrder, 0f, EOrderStatus.Completed)]
        [InlineData(EDealType.LimitOrder, -50f, EOrderStatus.UnCompleted)]
        [InlineData(EDealType.TraceOrder, 50f, EOrderStatus.UnCompleted)]
        public void PlaceOrderOfEachKindComesBackAsReport(EDealType kind, float offset, EOrderStatus status)
        {
            PlaceOrder order = Order("AU", kind, offset);
            Placed(() => HomeCommand.Instance().PlaceOrder(order), o => o.StockSymbol == "AU" && o.DealType == kind && o.Status == status);
        }

        [Fact]
        public void ShortcutOrderTakesTheProductByTheNameTheListShows()
        {
            Quote q = servers.Board.Find("AG");
            // The shortcut order finds its product by NameCN, so the name is stored with the quote
            // before the order names it.
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "AG", NameCN = "白银", Buy = q.Buy, Sell = q.Sell });
            Placed(() => Assert.Equal(Str.PlaceOrderSucc, HomeCommand.Instance().PlaceShortcutOrder("白银", "1", "1", 1, "1", "2")),
                o => o.StockSymbol == "AG" && o.DealType == EDealType.MarketOrder && o.Status == EOrderStatus.Completed);
        }

        [Fact]
        public void RegOrderCancelCancelsThePendingOrder()
        {
            PlaceOrder order = Order("AU", EDealType.LimitOrder, -20f);
            // A limit 20 under the quote stays pending, which gives an order to cancel.
            OrderBookObject pending = Placed(() => HomeCommand.Instance().PlaceOrder(order), o => o.Status == EOrderStatus.UnCompleted);
            HomeCommand.Instance().RegOrderCancel(new List<OrderBookObject> { pending });
            Await(o => o.OrderId == pending.OrderId && o.Status == EOrderStatus.Canceled);
        }

        [Fact]
        public void ChaseOrderCancelsAndReplacesAtTheQuote()
        {
            PlaceOrder order = Order("AU", EDealType.LimitOrder, -20f);
            OrderBookObject pending = Placed(() => HomeCommand.Instance().PlaceOrder(order), o => o.Status == EOrderStatus.UnCompleted);
            // InitOrderCatchUp rebuilds the pending order at the current Buy quote.
            // PlaceOrderForCUR is expected to return PlacePending, with the replacement coming
            // back as a completed market order and the original as cancelled.
            List<PlaceOrder> chase = TradeInfoBuildAdjunct.Instance().InitOrderCatchUp(new List<OrderBookObject> { pending });
            Assert.Equal(PriceList.Instance().GetPrice("AU").Buy, chase.Single().Price);
            Placed(() => Assert.Equal(global::Common.Enums.ResultType.PlacePending, HomeCommand.Instance().PlaceOrderForCUR(chase).Result),
                o => o.StockSymbol == "AU" && o.DealType == EDealType.MarketOrder && o.Status == EOrderStatus.Completed);
            Await(o => o.OrderId == pending.OrderId && o.Status == EOrderStatus.Canceled);
            // Once the order is cancelled, chasing it is expected to give null.
            Assert.Null(TradeInfoBuildAdjunct.Instance().InitOrderCatchUp(new List<OrderBookObject> { pending }));
        }

        [Fact]
        public void FilterTempletesAndOrderSettingsSurviveSaveAndLoad()
        {
            // A fresh temp name whose file has been deleted makes Load start from a file that does
            // not exist.
            string file = Path.GetTempFileName();
            File.Delete(file);
            AppInfo.Instance().AppConfig = AppConfigObject.Load(file);
            FilterTempleteObject panel = new FilterTempleteObject { Name = "week", CheckBoxItem = "等待", StartTime = new DateTime(2026, 12, 7) };
            SerializationManager.SetFilterTemplete(panel);
            // The saved object is renamed, and then a new "week" is saved. Exactly one "week" must
            // load, with the new checkbox value and no StartTime, so saving under an existing name
            // replaces the whole template.
            panel.Name = "old";
            SerializationManager.SetFilterTemplete(new FilterTempleteObject { Name = "week", CheckBoxItem = "完成" });
            SerializationManager.SetFilterTemplete(new FilterTempleteObject { Name = "gone" });
            SerializationManager.RemoveFilterTemplete("gone");
            SerializationManager.SavePlaceOrderSet(new PlaceOrderSet { KaiCang = "1", RePingType = "0", OrderCount = "3" });

            // Loading again from the file before deleting it reads back what the calls above
            // saved.
            AppInfo.Instance().AppConfig = AppConfigObject.Load(file);
            File.Delete(file);
            FilterTempleteObject week = SerializationManager.LoadFilterTemplete().Single();
            Assert.Equal("完成", week.CheckBoxItem);
            Assert.Null(week.StartTime);
            Assert.Equal("3", SerializationManager.LoadConfig().PlaceOrderSet.OrderCount);
            Assert.True(SerializationManager.LoadAppConfig().ContextMenu.Single(item => item.Name == "wtzd_order").Visible);
        }
    }
}
