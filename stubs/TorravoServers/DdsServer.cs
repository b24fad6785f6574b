// Stand-in for the DDS market data server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;

namespace TorravoServers
{
    /// <summary>
    /// Takes the verify of an SSM session, pages the product list, sends a snapshot of each
    /// subscribed quote and then an update each interval as the quote moves, and sends the
    /// announcements meant for everyone or for the user.
    /// </summary>
    public class DdsServer : LineServer
    {
        private readonly StandInData data;
        private readonly SsmServer ssm;
        private readonly int updateInterval;
        private readonly int pageSize;

        /// <summary>
        /// The quotes one connection subscribed to, by handle; each connection moves its own.
        /// </summary>
        private class Feed
        {
            public readonly Dictionary<string, Quote> Quotes = new Dictionary<string, Quote>();
            public readonly Random Random = new Random();
            public Timer Timer;
        }

        public DdsServer(StandInData data, SsmServer ssm, int updateInterval, int pageSize)
        {
            this.data = data;
            this.ssm = ssm;
            this.updateInterval = updateInterval;
            this.pageSize = pageSize;
        }

        protected override void HandleLine(Session session, string line)
        {
            MessageTO request = MessageParser.Parse(line, null);
            Dictionary<int, string> a = request.Attributes;
            if (request.Command == MessageHeader.CMD_Verify)
            {
                LoginResultObject login = ssm.FindLogin(a[192]);
                if (login == null || login.UserNO != a[14])
                {
                    session.Send(Wire.Error(132, "unknown session"));
                    session.Close();
                    return;
                }
                session.Items["login"] = login;
                return;
            }
            if (!session.Items.ContainsKey("login"))
            {
                session.Send(Wire.Error(112, "verify first"));
                return;
            }
            if (request.Command != MessageHeader.CMD_Subscribe)
            {
                session.Send(Wire.Error(110, "unknown command " + request.Command));
                return;
            }
            string handle = request.Arguments[0];
            switch (request.Arguments[1])
            {
                case "group":
                    SendGroup(session, handle);
                    break;
                case "price":
                    Subscribe(session, handle, a[0]);
                    break;
                case "ann":
                    string user = data.Accounts.First(x => x.UserNO == ((LoginResultObject)session.Items["login"]).UserNO).Username;
                    foreach (Row ann in data.Announcements.Where(r => r.Fields["subscriber"] == "***" || r.Fields["subscriber"] == user))
                    {
                        session.Send(Wire.Compose(MessageHeader.CMD_Image, new[] { handle }, 13, ann.Fields["subscriber"], 75, ann.Fields["text"]));
                    }
                    break;
            }
        }

        /// <summary>
        /// The first group is page 0; page n is asked for as the first group's name + "_" + n.
        /// </summary>
        private void SendGroup(Session session, string handle)
        {
            int cut = handle.LastIndexOf('_'), page;
            if (cut < 0 || !int.TryParse(handle.Substring(cut + 1), out page))
            {
                page = 0;
                cut = handle.Length;
            }
            List<string> symbols = new List<string> { handle };
            symbols.AddRange(data.Products.Skip(page * pageSize).Take(pageSize).Select(p => p.Symbol));
            string next = (page + 1) * pageSize < data.Products.Count ? handle.Substring(0, cut) + "_" + (page + 1) : "";
            session.Send(Wire.Compose(MessageHeader.CMD_Image, symbols, 441, next));
        }

        private void Subscribe(Session session, string handle, string symbol)
        {
            Product product = data.Products.FirstOrDefault(p => p.Symbol == symbol);
            if (product == null)
            {
                session.Send(Wire.Error(130, "unknown symbol " + symbol));
                return;
            }
            object item;
            Feed feed = session.Items.TryGetValue("feed", out item) ? (Feed)item : null;
            if (feed == null)
            {
                session.Items["feed"] = feed = new Feed();
                feed.Timer = new Timer(_ => Tick(session, feed), null, updateInterval, updateInterval);
            }
            lock (feed)
            {
                Quote quote = PriceBoard.For(data).Find(symbol);
                feed.Quotes[handle] = quote;
                session.Send(quote.ToMessage(MessageHeader.CMD_Image, handle));
            }
        }

        private void Tick(Session session, Feed feed)
        {
            if (session.Closed)
            {
                feed.Timer.Dispose();
                return;
            }
            lock (feed)
            {
                foreach (KeyValuePair<string, Quote> q in feed.Quotes)
                {
                    if (q.Value.Move(feed.Random)) session.Send(q.Value.ToMessage(MessageHeader.CMD_Update, q.Key));
                }
            }
        }
    }
}
