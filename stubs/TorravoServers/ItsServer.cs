// Stand-in for the ITS trading server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;

namespace TorravoServers
{
    /// <summary>
    /// Takes the verify of an SSM session and its heartbeats, keeps one ledger per account, fills
    /// market orders at the current quote (a buy at Buy, a sell at Sell) and pending orders once
    /// the quote reaches them, and reports every change of an order to the account's connections.
    /// Account, position, summary, force-logout, announcement and report queries are answered
    /// from the ledgers.
    /// </summary>
    public class ItsServer : LineServer
    {
        private const int StopLoss = (int)OrderObject.CombinedType.StopLoss;
        private const int Trace = (int)OrderObject.CombinedType.Order2Trace;
        private const string Time = "yyyy-MM-dd HH:mm:ss";

        private readonly StandInData data;
        private readonly SsmServer ssm;
        private readonly PriceBoard board;
        private readonly Dictionary<string, Ledger> ledgers;
        private readonly List<Row> notices;
        private readonly object sync = new object();
        private readonly Timer watch;
        // Order numbers start at a random hundred thousand, so two servers seldom hand out the same.
        private int lastNumber = new Random().Next(1, 9000) * 100000;

        /// <summary>
        /// Reads ledgers.txt and notices.txt from the folder and checks the pending orders against
        /// the quotes every watchInterval milliseconds.
        /// </summary>
        public ItsServer(StandInData data, string folder, SsmServer ssm, int watchInterval)
        {
            this.data = data;
            this.ssm = ssm;
            board = PriceBoard.For(data);
            ledgers = StandInData.Read(folder, "ledgers.txt").Select(f => new Ledger(f)).ToDictionary(l => l.Username);
            notices = StandInData.Read(folder, "notices.txt").Select(f => new Row(f)).ToList();
            watch = new Timer(_ => Watch(), null, watchInterval, watchInterval);
        }

        /// <summary>
        /// A date as the client writes it (its own short date or yyyy/MM/dd), or null.
        /// </summary>
        public static DateTime? Day(string text)
        {
            DateTime day;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out day)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                return day.Date;
            return null;
        }

        protected override void HandleLine(Session session, string line)
        {
            MessageTO request = MessageParser.Parse(line, null);
            Dictionary<int, string> a = request.Attributes;
            lock (sync)
            {
                if (request.Command == MessageHeader.CMD_Verify)
                {
                    Verify(session, a);
                    return;
                }
                object item;
                if (!session.Items.TryGetValue("ledger", out item))
                {
                    session.Send(Wire.Error(112, "verify first"));
                    return;
                }
                Ledger ledger = (Ledger)item;
                LoginResultObject login = (LoginResultObject)session.Items["login"];
                string user = a.Text(13);
                if (user != null && user != ledger.Username)
                {
                    session.Send(Wire.Error(120, "not the account of this session: " + user));
                    return;
                }
                switch (request.Command)
                {
                    case MessageHeader.CMD_Heartbeat:
                        if (a.Text(192) != login.Session) session.Send(Wire.Error(132, "session expired"));
                        break;
                    case MessageHeader.CMD_AccountBasic:
                        session.Send(ledger.Basic().ToString());
                        break;
                    case MessageHeader.CMD_AccountCaptial:
                        session.Send(ledger.Capital(board).ToString());
                        break;
                    case MessageHeader.CMD_AccountPosition:
                        foreach (string symbol in ledger.Lots.Select(l => l.Product.Symbol).Distinct())
                        {
                            session.Send(ledger.Position(symbol).ToString());
                        }
                        break;
                    case MessageHeader.CMD_LogoutForce:
                        if (a.Text(193) != login.DeviceStateKey) session.Send(Wire.Error(115, "unknown device state key"));
                        else session.Items["monitor"] = true;
                        break;
                    case MessageHeader.CMD_SummaryITS:
                        bool tradable = data.FindAccount(ledger.Username).CanTrade && data.Products.Any(p => p.TradeStatus == Common.Enums.TradeStatus.Trade);
                        session.Send(Wire.Compose(MessageHeader.CMD_SummaryITS, null, 5, tradable));
                        break;
                    case MessageHeader.CMD_QueryAnnounce:
                        QueryAnnouncement(session, a);
                        break;
                    case MessageHeader.CMD_Order:
                        Order(session, ledger, login, request);
                        break;
                    default:
                        session.Send(Wire.Error(110, "unknown command " + request.Command));
                        break;
                }
            }
        }

        /// <summary>
        /// A new login of the user logs out the connections of its earlier logins that monitor
        /// force logout.
        /// </summary>
        private void Verify(Session session, Dictionary<int, string> a)
        {
            LoginResultObject login = ssm.FindLogin(a.Text(192));
            Account account = login == null ? null : data.Accounts.FirstOrDefault(x => x.UserNO == login.UserNO);
            if (account == null || login.UserNO != a.Text(14) || !ledgers.ContainsKey(account.Username))
            {
                session.Send(Wire.Error(132, "unknown session"));
                session.Close();
                return;
            }
            if (session.Items.ContainsKey("login"))
            {
                session.Send(Wire.Error(114, "verified already"));
                return;
            }
            Ledger ledger = ledgers[account.Username];
            foreach (Session other in SessionsOf(ledger).Where(s => s.Items.ContainsKey("monitor")))
            {
                LoginResultObject old = (LoginResultObject)other.Items["login"];
                if (old.Session != login.Session)
                    other.Send(new LogoutForceResultObject { Session = old.Session, DeviceStateKey = old.DeviceStateKey }.ToString());
            }
            session.Items["login"] = login;
            session.Items["ledger"] = ledger;
            // A new login gets the reports of the day's orders and of those still pending, as the
            // client builds its order grids and holdings from order reports only.
            foreach (Entry e in ledger.Orders.Where(x => x.Time.Date == DateTime.Today || x.Pending))
            {
                session.Send(e.Order.ToString());
            }
        }

        private IEnumerable<Session> SessionsOf(Ledger ledger)
        {
            object item;
            return Sessions.Where(s => s.Items.TryGetValue("ledger", out item) && item == ledger);
        }

        /// <summary>
        /// The notices for the counterparty or for everyone ("***"), within the ranges given. A
        /// notice is valid until it expires.
        /// </summary>
        private void QueryAnnouncement(Session session, Dictionary<int, string> a)
        {
            Func<Row, string, int, int, bool> within = (r, column, start, end) =>
                Day(a.Text(start)) == null || Day(a.Text(end)) == null
                || (Day(r.Fields[column]) >= Day(a.Text(start)) && Day(r.Fields[column]) <= Day(a.Text(end)));
            List<Row> found = notices.Where(r => (r.Fields["counterParty"] == "***" || r.Fields["counterParty"] == a.Text(45))
                && within(r, "publish", 764, 765) && within(r, "expire", 766, 767)).ToList();
            if (found.Count == 0) session.Send(Wire.Error(130, "no announcement found"));
            foreach (Row r in found)
            {
                session.Send(new QueryAnnounceResultObject
                {
                    Valid = Day(r.Fields["expire"]) >= DateTime.Today, Title = r.Fields["title"], Content = r.Fields["content"],
                    PublishDate = r.Fields["publish"], ExpireDate = r.Fields["expire"]
                }.ToString());
            }
        }

        private void Order(Session session, Ledger ledger, LoginResultObject login, MessageTO request)
        {
            Dictionary<int, string> a = request.Attributes;
            string verb = request.Arguments.Count > 0 ? request.Arguments[0] : null;
            Account account = data.FindAccount(ledger.Username);
            bool cash = a.Text(0) == "CNY";
            if (a.Text(10) != ledger.Username)
            {
                session.Send(Wire.Error(120, "not the account of this session"));
            }
            else if (a.Text(510) != (cash ? account.CashPassword : account.Password))
            {
                session.Send(Wire.Error(cash ? 124 : 123, "wrong password"));
            }
            else if (verb != "cancel" && a.Text(191) != login.SessionKey)
            {
                session.Send(Wire.Error(122, "wrong session key"));
            }
            else if (verb != "cancel" && !cash && !account.CanTrade)
            {
                Refuse(session, new[] { -11, -110007 }, a.Text(700));
            }
            else if (verb == "add")
            {
                Add(session, ledger, a);
            }
            else if (verb == "cancel" || verb == "change")
            {
                Entry e = ledger.Orders.FirstOrDefault(x => x.Order.OrderNumber == a.Text(700) && x.Pending && x.Product != null);
                // The client cancels every leg of a group; a leg already cancelled with its opening leg
                // ends there.
                if (e == null && verb == "cancel" && ledger.Orders.Any(x => x.Order.OrderNumber == a.Text(700) && x.Order.StatusText == "OAO Cancelled")) return;
                int[] refused = e == null ? new[] { -11, verb == "cancel" ? -110017 : -110016 }
                    : verb == "cancel" ? null : Check(e.Product, e.Order.OpenClose, a.Int(4), a.Float(3));
                if (refused != null) Refuse(session, refused, a.Text(700));
                else if (verb == "cancel") Cancel(ledger, e, a.Text(74) ?? "Manual Cancelled");
                else
                {
                    e.Order.LimitedPrice = a.Float(3);
                    e.Order.Qty = e.Order.QueueQty = a.Int(4);
                    e.Order.StatusText = "change";
                    Report(ledger, e);
                    Match(e.Product.Symbol);
                }
            }
            else
            {
                session.Send(Wire.Error(111, "unknown order command " + verb));
            }
        }

        private void Add(Session session, Ledger ledger, Dictionary<int, string> a)
        {
            DateTime now = DateTime.Now;
            OrderBookObject o = new OrderBookObject
            {
                StockSymbol = a.Text(0), LimitedPrice = a.Float(3), Price = a.Float(41), Qty = a.Int(4), QueueQty = a.Int(4),
                BuySell = (EBuySell)a.Int(11), OpenClose = (EOpenClose)a.Int(12), SubmitType = a.Int(40),
                CombinedTypeBit = a.Int(490), GroupId = a.Text(440), Memo = a.Text(74), Status = EOrderStatus.UnCompleted,
                StatusText = "add", OrderNumber = (++lastNumber).ToString(CultureInfo.InvariantCulture),
                OrderTime = now.ToString(Time), CreationTime = now.ToString(Time)
            };
            Entry e = new Entry { Order = o, Time = now, Product = data.Products.FirstOrDefault(p => p.Symbol == o.StockSymbol) };
            e.Group = (o.GroupId ?? "").Split(';').SelectMany(s => s.Substring(s.IndexOf(':') + 1).Split(','))
                .Where(kv => kv.Contains('=')).ToDictionary(kv => kv.Split('=')[0], kv => kv.Substring(kv.IndexOf('=') + 1));
            if (o.StockSymbol == "CNY")
            {
                CashMove(session, ledger, e);
                return;
            }
            Entry opening = null;
            if (e.Group.ContainsKey("SEQ") && e.Group["SEQ"] != "1")
            {
                opening = ledger.Orders.LastOrDefault(x => x.Group.ContainsKey("SEQ") && x.Group["SEQ"] == "1" && x.Group["OAOGroup"] == e.Group["OAOGroup"]);
                e.Active = opening != null && opening.Order.Status == EOrderStatus.Completed;
                e.CloseId = opening == null ? null : opening.Order.OrderNumber;
            }
            else if (o.Memo != null && o.Memo.StartsWith("Close:"))
            {
                e.CloseId = o.Memo.Substring("Close:".Length).TrimEnd(';');
            }
            int[] refused = Refusal(ledger, e, opening);
            if (refused != null)
            {
                Refuse(session, refused, null);
                return;
            }
            ledger.Orders.Add(e);
            Report(ledger, e);
            if (o.SubmitType == 1) Fill(ledger, e, Side(e));
            else Match(o.StockSymbol);
            SendCapital(ledger);
        }

        /// <summary>
        /// Why a new order is refused, or null. A close is checked against the holdings only when
        /// it can fill now; an opening order against the holding limit and the money left.
        /// </summary>
        private int[] Refusal(Ledger ledger, Entry e, Entry opening)
        {
            OrderBookObject o = e.Order;
            bool buy = o.BuySell == EBuySell.Buy;
            if (e.Product == null) return new[] { -3, -30000 };
            if (e.Group.ContainsKey("SEQ") && e.Group["SEQ"] != "1" && (opening == null || opening.Order.Status == EOrderStatus.Canceled))
                return new[] { -37, -370000 };
            if (!buy && o.BuySell != EBuySell.Sell) return new[] { -2, -20000 };
            int[] refused = Check(e.Product, o.OpenClose, o.Qty, o.SubmitType == 1 ? o.Price : o.LimitedPrice) ?? StopCheck(e, opening);
            if (refused != null) return refused;
            float quote = Side(e);
            if (o.SubmitType == 1 && o.LimitedPrice > 0 && (buy ? quote > o.LimitedPrice : quote < o.LimitedPrice))
                return new[] { -8, -80001 };
            if (o.OpenClose == EOpenClose.Close)
                return e.Active && ledger.Held(o.StockSymbol, buy ? EBuySell.Sell : EBuySell.Buy).Sum(l => l.Qty) < o.Qty ? new[] { -5, -51001 } : null;
            int held = ledger.Held(o.StockSymbol, o.BuySell).Sum(l => l.Qty) + ledger.Orders.Where(x => x.Pending && x.Order.StockSymbol == o.StockSymbol
                && x.Order.BuySell == o.BuySell && x.Order.OpenClose == EOpenClose.Open).Sum(x => x.Order.Qty);
            if (held + o.Qty > e.Product.MaxHoldQty) return new[] { -5, -51006 };
            float price = o.SubmitType == 1 ? quote : o.LimitedPrice;
            if (Ledger.Margin(e.Product, o.Qty, price) + price * o.Qty * e.Product.Multiplier * ledger.FeeRate > ledger.Capital(board).TradeLimit)
                return new[] { -6, -61001 };
            return null;
        }

        private static int[] Check(Product p, EOpenClose openClose, int qty, float price)
        {
            if (p.TradeStatus != Common.Enums.TradeStatus.Trade) return new[] { -22, -220002 };
            if (openClose != EOpenClose.Open && openClose != EOpenClose.Close) return new[] { -9, -90005 };
            if (qty <= 0) return new[] { -4, -40000 };
            if (qty > p.MaxQty) return new[] { -9, -90006 };
            if (price <= 0) return new[] { -7, -70000 };
            return null;
        }

        /// <summary>
        /// The stop loss of an OAO group must lie on the losing side of the opening price.
        /// </summary>
        private static int[] StopCheck(Entry e, Entry opening)
        {
            if (opening == null || !e.Is(StopLoss)) return null;
            float stop = e.Order.LimitedPrice, open = opening.Order.LimitedPrice;
            if (stop == open) return new[] { -17, -170002 };
            if (opening.Order.BuySell == EBuySell.Buy && stop > open) return new[] { -17, -170001 };
            if (opening.Order.BuySell == EBuySell.Sell && stop < open) return new[] { -17, -170003 };
            return null;
        }

        private void Refuse(Session session, int[] codes, string orderNumber)
        {
            session.Send(new OrderBookErrorObject { ErrorCode = codes[0], MinimErrorCode = codes[1], OrderNumber = orderNumber }.ToString());
        }

        /// <summary>
        /// A sell of CNY is a deposit and a buy a withdrawal, of LimitedPrice yuan; it checks the
        /// cash password and is done at once.
        /// </summary>
        private void CashMove(Session session, Ledger ledger, Entry e)
        {
            OrderBookObject o = e.Order;
            float amount = o.LimitedPrice;
            if (amount <= 0 || o.BuySell != EBuySell.Buy && o.BuySell != EBuySell.Sell)
            {
                Refuse(session, new[] { -7, -70000 }, null);
                return;
            }
            if (o.BuySell == EBuySell.Buy && amount > ledger.Capital(board).TradeLimit)
            {
                Refuse(session, new[] { -6, -61003 }, null);
                return;
            }
            o.CashAmount = amount;
            ledger.Orders.Add(e);
            Report(ledger, e);
            ledger.Book(o.BuySell == EBuySell.Sell ? "COLLECTION" : "PAYMENT", o.BuySell == EBuySell.Sell ? amount : -amount, o.OrderNumber, e.Time);
            Done(ledger, e, EOrderStatus.Completed, amount, "fill");
            SendCapital(ledger);
        }

        /// <summary>
        /// The quote the order trades at: Buy for a buy, Sell for a sell.
        /// </summary>
        private float Side(Entry e)
        {
            Quote q = board.Find(e.Order.StockSymbol);
            return e.Order.BuySell == EBuySell.Buy ? q.Buy : q.Sell;
        }

        /// <summary>
        /// A limit order and a stop gain fill once the quote is at their price or better; a stop
        /// loss and a trace order once it is at their price or worse, a trace order only within
        /// its tolerance of the trigger.
        /// </summary>
        private bool Reached(Entry e)
        {
            float q = Side(e), p = e.Order.LimitedPrice;
            bool buy = e.Order.BuySell == EBuySell.Buy;
            if (!e.Is(StopLoss) && !e.Is(Trace)) return buy ? q <= p : q >= p;
            float toler = e.Group.ContainsKey("TOLER") ? float.Parse(e.Group["TOLER"], CultureInfo.InvariantCulture) : 0;
            return (buy ? q >= p : q <= p) && (toler <= 0 || Math.Abs(q - p) <= toler);
        }

        private void Watch()
        {
            lock (sync)
            {
                foreach (string symbol in ledgers.Values.SelectMany(l => l.Orders).Where(e => e.Pending && e.Product != null)
                    .Select(e => e.Order.StockSymbol).Distinct().ToList())
                {
                    Match(symbol);
                }
            }
        }

        /// <summary>
        /// Fills the pending orders of the symbol that the quote reaches, one at a time, since a
        /// fill can start or cancel other orders of its group.
        /// </summary>
        private void Match(string symbol)
        {
            for (bool filled = true; filled; )
            {
                filled = false;
                foreach (Ledger ledger in ledgers.Values)
                {
                    Entry e = ledger.Orders.FirstOrDefault(x => x.Pending && x.Active && x.Product != null && x.Order.StockSymbol == symbol
                        && x.Order.SubmitType != 1 && Reached(x));
                    if (e != null)
                    {
                        Fill(ledger, e, Side(e));
                        filled = true;
                    }
                }
            }
        }

        /// <summary>
        /// An opening fill makes a holding; a closing fill takes from the holding named in the
        /// order first, then from the oldest, and is cancelled when too little is held. A fill of
        /// an OAO opening leg starts the group's stop legs; a fill in an OCO group cancels the
        /// other legs.
        /// </summary>
        private void Fill(Ledger ledger, Entry e, float price)
        {
            OrderBookObject o = e.Order;
            EBuySell other = o.BuySell == EBuySell.Buy ? EBuySell.Sell : EBuySell.Buy;
            List<Lot> held = ledger.Held(o.StockSymbol, other).OrderBy(l => l.OrderNumber == e.CloseId ? 0 : 1).ThenBy(l => l.Time).ToList();
            if (o.OpenClose == EOpenClose.Close && held.Sum(l => l.Qty) < o.Qty)
            {
                Cancel(ledger, e, "No Position");
                return;
            }
            DateTime now = DateTime.Now;
            float fee = price * o.Qty * e.Product.Multiplier * (float)ledger.FeeRate;
            if (o.OpenClose == EOpenClose.Open)
            {
                ledger.Lots.Add(new Lot { OrderNumber = o.OrderNumber, Product = e.Product, BuySell = o.BuySell, Qty = o.Qty, OpenQty = o.Qty, Price = price, Time = now });
            }
            int qty = o.Qty;
            foreach (Lot lot in held.TakeWhile(l => qty > 0 && o.OpenClose == EOpenClose.Close))
            {
                int take = Math.Min(qty, lot.Qty);
                float pl = (price - lot.Price) * take * lot.Product.Multiplier * (lot.BuySell == EBuySell.Buy ? 1 : -1);
                ledger.Closings.Add(new Closing { Time = now, Entry = e, Lot = lot, Qty = take, Price = price, PL = pl, Charge = fee * take / o.Qty });
                ledger.Book("PL", pl, o.OrderNumber, now);
                lot.Qty -= take;
                qty -= take;
            }
            ledger.Book("ORDER_SETTLEMENT", -fee, o.OrderNumber, now);
            o.TranscationNumber = (++lastNumber).ToString(CultureInfo.InvariantCulture);
            Done(ledger, e, EOrderStatus.Completed, price, "fill");
            foreach (Entry leg in Legs(ledger, e, "OAOGroup").Where(x => e.Group["SEQ"] == "1"))
            {
                leg.Active = true;
                leg.CloseId = o.OrderNumber;
            }
            foreach (Entry leg in Legs(ledger, e, "OCOGroup").ToList())
            {
                Cancel(ledger, leg, "OCO Cancelled");
            }
            foreach (Session s in SessionsOf(ledger))
            {
                s.Send(ledger.Position(o.StockSymbol).ToString());
            }
            SendCapital(ledger);
        }

        /// <summary>
        /// The other pending orders of the entry's group of the given kind.
        /// </summary>
        private static IEnumerable<Entry> Legs(Ledger ledger, Entry e, string key)
        {
            if (!e.Group.ContainsKey(key)) return Enumerable.Empty<Entry>();
            return ledger.Orders.Where(x => x != e && x.Pending && x.Group.ContainsKey(key) && x.Group[key] == e.Group[key]);
        }

        private void Cancel(Ledger ledger, Entry e, string memo)
        {
            Done(ledger, e, EOrderStatus.Canceled, e.Order.Price, memo);
            if (e.Group.ContainsKey("SEQ") && e.Group["SEQ"] == "1")
            {
                foreach (Entry leg in Legs(ledger, e, "OAOGroup").ToList())
                {
                    Done(ledger, leg, EOrderStatus.Canceled, leg.Order.Price, "OAO Cancelled");
                }
            }
            SendCapital(ledger);
        }

        private void Done(Ledger ledger, Entry e, EOrderStatus status, float price, string text)
        {
            e.Done = DateTime.Now;
            e.Order.Status = status;
            e.Order.Price = price;
            e.Order.QueueQty = 0;
            e.Order.StatusText = text;
            e.Order.OrderTime = e.Done.Value.ToString(Time);
            Report(ledger, e);
        }

        private void Report(Ledger ledger, Entry e)
        {
            string message = e.Order.ToString();
            foreach (Session s in SessionsOf(ledger))
            {
                s.Send(message);
            }
        }

        private void SendCapital(Ledger ledger)
        {
            string message = ledger.Capital(board).ToString();
            foreach (Session s in SessionsOf(ledger))
            {
                s.Send(message);
            }
        }

        /// <summary>
        /// A report list of the account for the days from start to end, or null for an unknown
        /// account or list.
        /// </summary>
        public object Report(string list, string account, string start, string end)
        {
            Ledger ledger;
            if (account == null || !ledgers.TryGetValue(account, out ledger)) return null;
            DateTime from = Day(start) ?? DateTime.MinValue, to = Day(end) ?? DateTime.MaxValue.Date;
            lock (sync)
            {
                switch (list)
                {
                    case "balance": return ledger.BalanceList(from, to, board);
                    case "cashflow": return ledger.CashFlowList(from, to);
                    case "openposition": return ledger.OpenPositionList(from, to, board);
                    case "closeposition": return ledger.ClosePositionList(from, to);
                    case "limitorder": return ledger.LimitOrderList(from, to);
                }
            }
            return null;
        }
    }
}
