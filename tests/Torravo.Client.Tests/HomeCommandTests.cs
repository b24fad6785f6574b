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
    /// The SSM and ITS stand-ins on free ports with account "zhang" logged in to ITS; order reports
    /// go into OrderBooks as HomeUI puts them there.
    /// </summary>
    public class HomeCommandServers : IDisposable
    {
        public readonly StandInData Data = StandInData.Load(StandInData.DefaultFolder);
        public readonly SsmServer Ssm;
        public readonly ItsServer Its;

        public HomeCommandServers()
        {
            Ssm = new SsmServer(Data);
            Ssm.Start(0);
            Its = new ItsServer(Data, StandInData.DefaultFolder, Ssm, 50);
            Its.Start(0);
            LoginObject user = new LoginObject { Username = "zhang", Password = "zhang123", TargetIP = "127.0.0.1", TargetPort = Ssm.Port.ToString(), LocalIP = "127.0.0.1" };
            using (TcpClient client = new TcpClient("127.0.0.1", Ssm.Port))
            {
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                StreamReader reader = new StreamReader(client.GetStream());
                writer.WriteLine(user.ToString());
                string line;
                while (MessageParser.ParseCommand(line = reader.ReadLine()) != MessageHeader.CMD_Session) { }
                AppInfo.Instance().LoginResult = LoginResultObject.Parse(line);
            }
            AppInfo.Instance().Login = user;
            ITSService.Instance().OnOrderBook = o => OrderBooks.Instance().AddOrderBook(o);
            ManualResetEvent verified = new ManualResetEvent(false);
            ITSService.Instance().OnAccountBasicResult = r => verified.Set();
            ITSService.Instance().Login("127.0.0.1", Its.Port, AppInfo.Instance().LoginResult);
            for (int i = 0; i < 50 && !verified.WaitOne(200); i++)
            {
                ITSService.Instance().GetAccountBasic("zhang");
            }
            foreach (string symbol in new[] { "AG", "AU", "PT", "PD" })
            {
                Quote q = PriceBoard.For(Data).Find(symbol);
                PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = symbol, Buy = q.Buy, Sell = q.Sell, MinPriceSpread = q.Product.MinPriceSpread });
            }
        }

        public void Dispose()
        {
            ITSService.Instance().Disconnect();
            Ssm.Stop();
            Its.Stop();
        }
    }

    public class HomeCommandTests : IClassFixture<HomeCommandServers>
    {
        private readonly HomeCommandServers servers;

        public HomeCommandTests(HomeCommandServers servers)
        {
            this.servers = servers;
        }

        private static OrderBookObject Await(Func<OrderBookObject, bool> match)
        {
            for (int i = 0; i < 100; i++)
            {
                OrderBookObject o = OrderBooks.Instance().GetList(OrderBooks.SearchType.All).FirstOrDefault(match);
                if (o != null) return o;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no order report");
        }

        private PlaceOrder Order(string symbol, EDealType kind, float offset)
        {
            Quote q = PriceBoard.For(servers.Data).Find(symbol);
            return new PlaceOrder { StockSymbol = symbol, BuySell = EBuySell.Buy, OpenClose = EOpenClose.Open, DealType = kind, Qty = 1, Price = q.Buy + offset, CloseTradeId = "" };
        }

        [Theory]
        [InlineData(EDealType.MarketOrder, 0f, EOrderStatus.Completed)]
        [InlineData(EDealType.LimitOrder, -50f, EOrderStatus.UnCompleted)]
        [InlineData(EDealType.TraceOrder, 50f, EOrderStatus.UnCompleted)]
        public void PlaceOrderOfEachKindComesBackAsReport(EDealType kind, float offset, EOrderStatus status)
        {
            HomeCommand.Instance().PlaceOrder(Order("AG", kind, offset));
            Await(o => o.StockSymbol == "AG" && o.DealType == kind && o.Status == status);
        }

        [Fact]
        public void RegOrderCancelCancelsThePendingOrder()
        {
            HomeCommand.Instance().PlaceOrder(Order("AU", EDealType.LimitOrder, -20f));
            OrderBookObject pending = Await(o => o.StockSymbol == "AU" && o.Status == EOrderStatus.UnCompleted);
            HomeCommand.Instance().RegOrderCancel(new List<OrderBookObject> { pending });
            Await(o => o.OrderId == pending.OrderId && o.Status == EOrderStatus.Canceled);
        }

        [Fact]
        public void ChaseOrderCancelsAndReplacesAtTheQuote()
        {
            HomeCommand.Instance().PlaceOrder(Order("PT", EDealType.LimitOrder, -20f));
            OrderBookObject pending = Await(o => o.StockSymbol == "PT" && o.Status == EOrderStatus.UnCompleted);
            List<PlaceOrder> chase = TradeInfoBuildAdjunct.Instance().InitOrderCatchUp(new List<OrderBookObject> { pending });
            Assert.Equal(PriceList.Instance().GetPrice("PT").Buy, chase.Single().Price);
            Assert.Equal(global::Common.Enums.ResultType.PlacePending, HomeCommand.Instance().PlaceOrderForCUR(chase).Result);
            Await(o => o.OrderId == pending.OrderId && o.Status == EOrderStatus.Canceled);
            Await(o => o.StockSymbol == "PT" && o.DealType == EDealType.MarketOrder && o.Status == EOrderStatus.Completed);
            Assert.Null(TradeInfoBuildAdjunct.Instance().InitOrderCatchUp(new List<OrderBookObject> { pending }));
        }

        [Fact]
        public void FilterTempletesAndOrderSettingsSurviveSaveAndLoad()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            AppInfo.Instance().AppConfig = AppConfigObject.Load(file);
            SerializationManager.SetFilterTemplete(new FilterTempleteObject { Name = "week", CheckBoxItem = "等待", StartTime = new DateTime(2026, 12, 7) });
            SerializationManager.SetFilterTemplete(new FilterTempleteObject { Name = "old" });
            SerializationManager.SetFilterTemplete(new FilterTempleteObject { Name = "week", CheckBoxItem = "完成" });
            SerializationManager.RemoveFilterTemplete("old");
            SerializationManager.SavePlaceOrderSet(new PlaceOrderSet { KaiCang = "1", RePingType = "0", OrderCount = "3" });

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
