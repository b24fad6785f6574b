/*
 * Tests the SSM login service and the DDS quote service singletons against the servers of the
 * shared fixture, and checks that an order's text survives a parse and compose round trip. Each
 * test sets the singleton callbacks it needs, sends a request, and waits on a ManualResetEvent for
 * at most Timeout. DDS needs an SSM session first, so DdsLogin logs in once and records that in a
 * static flag. Dispose disconnects DDS and clears that flag, so the next test logs in again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Enums;
using Torravo.Client.Common;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using TorravoServers;
using Xunit;

namespace Torravo.Client.Tests
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, so no other test can replace the
    /// singletons' handlers while a test runs.
    /// </summary>
    [Collection("servers")]
    public class SsmDdsTests : IDisposable
    {
        /// <summary>
        /// Milliseconds, so each wait ends after ten seconds.
        /// </summary>
        private const int Timeout = 10000;
        private readonly StandIns servers;
        /// <summary>
        /// Static because xUnit builds a new instance for each test, while the DDS connection it
        /// describes lives in a singleton.
        /// </summary>
        private static bool ddsReady;
        /// <summary>
        /// Both services are process-wide, so any handler set here replaces the one an earlier test
        /// left.
        /// </summary>
        private readonly SSMService ssm = SSMService.Instance();
        private readonly DDSService dds = DDSService.Instance();

        public SsmDdsTests(StandIns servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// A DDS subscription moves the shared quotes, which the order tests set: it ends with
        /// each test.
        /// </summary>
        public void Dispose()
        {
            dds.Disconnect();
            ddsReady = false;
        }

        /// <summary>
        /// Logs in afresh and returns the session or the error reply.
        /// </summary>
        private object Login(string user, string password)
        {
            // Captures whichever reply comes first, so the caller tells success from error by the
            // object's type.
            object reply = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Both handlers are set before Login so that a fast reply cannot arrive before anyone
            // is listening.
            ssm.OnLoginResult = r => { reply = r; done.Set(); };
            ssm.OnErrorResult = r => { reply = r; done.Set(); };
            // Drops any session left by an earlier test, so every call opens a new connection.
            ssm.Disconnect();
            ssm.Login("127.0.0.1", servers.Ssm.Port, user, password, "127.0.0.1");
            // Fails the test if neither handler fires, instead of returning null.
            Assert.True(done.WaitOne(Timeout));
            return reply;
        }

        /// <summary>
        /// DDS drops requests sent before it is connected and verified, so a price is asked for
        /// until its snapshot comes.
        /// </summary>
        private void DdsLogin(DdsServer server = null)
        {
            // Serialises logins so two callers cannot both see ddsReady false and log in twice.
            lock (servers)
            {
                if (ddsReady) return;
                // DDS uses a fresh SSM session as its credentials; the cast throws if the login
                // reply was an error.
                dds.Login("127.0.0.1", (server ?? servers.Dds).Port, (LoginResultObject)Login("demo", "demo123"));
                ManualResetEvent ready = new ManualResetEvent(false);
                dds.OnSubPriceResult = p => ready.Set();
                // Asks for the AG snapshot every 200 ms, up to 50 times (about ten seconds), and
                // stops once a snapshot arrives.
                for (int i = 0; i < 50 && !ready.WaitOne(0); i++)
                {
                    dds.SubPrice("AG");
                    ready.WaitOne(200);
                }
                Assert.True(ready.WaitOne(0));
                ddsReady = true;
            }
        }

        [Fact]
        public void LoginReachesOnLoginResultWithSession()
        {
            LoginResultObject login = Assert.IsType<LoginResultObject>(Login("demo", "demo123"));
            Assert.False(string.IsNullOrEmpty(login.Session));
            Assert.False(string.IsNullOrEmpty(login.SessionKey));
            // These values come from the fixture's demo account.
            Assert.Equal("80010001", login.UserNO);
            Assert.Equal(30, login.TimeoutDuration);
            Assert.True(login.CanTrade);
        }

        [Fact]
        public void WrongPasswordReachesOnErrorResult()
        {
            Assert.Equal(123, Assert.IsType<ErrorResultObject>(Login("demo", "wrong")).ErrorCode);
        }

        /// <summary>
        /// A connection the server drops is not left marked as connected: Login, with no
        /// Disconnect before it, connects again once the loss is seen.
        /// </summary>
        [Fact]
        public void LoginConnectsAgainAfterTheServerDropsTheConnection()
        {
            Assert.IsType<LoginResultObject>(Login("demo", "demo123"));
            ManualResetEvent done = new ManualResetEvent(false);
            ssm.OnLoginResult = r => done.Set();
            // Closes the sessions from the server side, so the client learns of the loss only by
            // reading the socket.
            foreach (Session session in servers.Ssm.Sessions) session.Close();
            // Login is retried every 200 ms with no Disconnect, because early calls can come
            // before the loss is seen.
            for (int i = 0; i < 50 && !done.WaitOne(200); i++) ssm.Login("127.0.0.1", servers.Ssm.Port, "demo", "demo123", "127.0.0.1");
            Assert.True(done.WaitOne(0));
        }

        [Fact]
        public void PasswordChangesReachOnChangePasswordResult()
        {
            Assert.IsType<LoginResultObject>(Login("viewer", "view123"));
            List<ChangePasswordResultObject> replies = new List<ChangePasswordResultObject>();
            ManualResetEvent done = new ManualResetEvent(false);
            // The event is set only when both replies are in; the final assert also checks their
            // order.
            ssm.OnChangePasswordResult = r => { replies.Add(r); if (replies.Count == 2) done.Set(); };
            ssm.ChangePassword("viewer", "view123", "view456");
            ssm.ChangeCashPassword("viewer", "000000", "654321");
            Assert.True(done.WaitOne(Timeout));
            Assert.Equal(new[] { "viewer", "view123", "view456", "viewer", "000000", "654321" },
                replies.SelectMany(r => new[] { r.Username, r.OldPassword, r.NewPassword }));
        }

        [Fact]
        public void SubPriceListPagesThroughAllGroups()
        {
            DdsLogin();
            List<string> symbols = new List<string>();
            ManualResetEvent done = new ManualResetEvent(false);
            // Each page adds its symbols and names the next group; an empty NextGroup marks the
            // last page.
            dds.OnSubPriceListResult = r => { symbols.AddRange(r.Symbols); if (string.IsNullOrEmpty(r.NextGroup)) done.Set(); };
            dds.SubPriceList();
            Assert.True(done.WaitOne(Timeout));
            // The symbols must match the fixture's products and their order.
            Assert.Equal(servers.Data.Products.Select(p => p.Symbol), symbols);
        }

        [Fact]
        public void SubPriceGivesSnapshotThenUpdatesToBothHandlers()
        {
            DdsLogin();
            List<SubPriceResultObject> first = new List<SubPriceResultObject>(), second = new List<SubPriceResultObject>();
            ManualResetEvent done = new ManualResetEvent(false);
            dds.OnSubPriceResult = p => { if (p.StockSymbol == "AU" && first.Count < 2) first.Add(p); };
            // Each handler keeps only the first two AU items, and the second handler also signals
            // completion.
            dds.OnSubPriceResult1 = p => { if (p.StockSymbol == "AU" && second.Count < 2) second.Add(p); if (second.Count == 2) done.Set(); };
            dds.SubPrice("AU");
            Assert.True(done.WaitOne(Timeout));
            Product au = servers.Data.Products.Single(p => p.Symbol == "AU");
            SubPriceResultObject image = first[0];
            // Each handler must get its own object, not a shared one.
            Assert.NotSame(image, second[0]);
            Assert.Equal(au.Price, image.Price);
            // The spread is checked to 3 decimal places because prices are floats.
            Assert.Equal(au.PriceSpread, image.Buy - image.Sell, 3);
            Assert.Equal(image.Buy + au.MinPriceSpread, image.BuyTwo, 3);
            Assert.Equal("黄金", image.NameCN);
            Assert.Equal(2, image.DecimalNum);
            Assert.Equal(TradeStatus.Trade, image.TradeStatus);
            Assert.Equal(2, first.Count);
            // The update after the snapshot may move by at most three minimum spreads; the extra
            // 0.001 absorbs float error.
            Assert.InRange(Math.Abs(first[1].Price - au.Price), 0, 3 * au.MinPriceSpread + 0.001);
        }

        [Fact]
        public void AnnouncementReachesOnSubAnnouncementResult()
        {
            DdsLogin();
            SubAnnouncementResultObject first = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Only the first announcement is kept; later ones still set the event but are ignored.
            dds.OnSubAnnouncementResult = r => { if (first == null) first = r; done.Set(); };
            dds.SubAnnouncement();
            Assert.True(done.WaitOne(Timeout));
            Assert.Equal("***", first.Subscriber);
            Assert.Equal(servers.Data.Announcements[0].Fields["text"], first.Announcement);
        }

        /// <summary>
        /// The client's own disconnect is not a lost connection; a server that stops is, once.
        /// </summary>
        [Fact]
        public void StoppedServerRaisesOnLostConnectionOnce()
        {
            int lost = 0;
            // Interlocked because the handler runs on the client's network thread, not the test
            // thread.
            dds.OnLostConnection = () => Interlocked.Increment(ref lost);
            DdsLogin();
            // This disconnect is the client's own, so it must not count as a loss.
            dds.Disconnect();
            ddsReady = false;
            // A second server sharing the fixture's data and SSM, so it can be stopped without
            // touching the shared DDS server.
            DdsServer other = new DdsServer(servers.Data, servers.Ssm, 50, 5);
            other.Start(0);
            DdsLogin(other);
            other.Stop();
            // Waits up to five seconds (100 × 50 ms) for the first loss, then 200 ms more so a
            // second raise would be counted.
            for (int i = 0; i < 100 && lost == 0; i++) Thread.Sleep(50);
            Thread.Sleep(200);
            // Cleared so later tests do not count losses here.
            dds.OnLostConnection = null;
            Assert.Equal(1, lost);
            // Login connects again, with no Disconnect before it.
            ddsReady = false;
            // Checks that Login reconnects, with no Disconnect before it, after the server
            // stopped.
            DdsLogin();
        }

        [Fact]
        public void OrderAddReadsBackWithTheSameAttributes()
        {
            OrderObject order = new OrderObject { StockSymbol = "AU", LimitedPrice = 398.5f, Qty = 3, AccountId = "80010001",
                AccountPassword = "cash123", BuySell = EBuySell.Sell, OpenClose = EOpenClose.Open, GroupId = "OAO:OAOGroup=G7,SEQ=1" };
            string text = order.ToString();
            // Parses the order's own text with the "ORD" type, then checks the arguments and two
            // attributes.
            MessageTO to = MessageParser.Parse(text, "ORD");
            Assert.Equal(new[] { "add" }, to.Arguments);
            Assert.Equal("OAO:OAOGroup=G7,SEQ=1", to.Attributes[440]);
            Assert.Equal("2", to.Attributes[11]);
            // Compose must rebuild the exact text, so the round trip loses no attribute and
            // changes no order.
            Assert.Equal(text, MessageComposer.Compose(to));
        }
    }
}
