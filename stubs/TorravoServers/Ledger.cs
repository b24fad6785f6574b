// Stand-in for the ITS trading server: one account's money, orders, holdings and history.
using System;
using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common.Model;

namespace TorravoServers
{
    /// <summary>
    /// What an opening fill bought or sold; Qty is what is still held of it.
    /// </summary>
    public class Lot
    {
        public string OrderNumber;
        public Product Product;
        public EBuySell BuySell;
        public int Qty, OpenQty;
        public float Price;
        public DateTime Time;
    }

    /// <summary>
    /// One cash movement: PL, COLLECTION (deposit), PAYMENT (withdrawal) or ORDER_SETTLEMENT (fee).
    /// </summary>
    public class Voucher
    {
        public DateTime Time;
        public string Type, Reference;
        public double Before, Amount;
    }

    /// <summary>
    /// The part of one holding that one closing fill took.
    /// </summary>
    public class Closing
    {
        public DateTime Time;
        public Entry Entry;
        public Lot Lot;
        public int Qty;
        public float Price, PL, Charge;
    }

    /// <summary>
    /// One order: the report the ITS sends about it and what decides when it fills.
    /// </summary>
    public class Entry
    {
        public OrderBookObject Order;
        public Product Product;
        public DateTime Time;
        public DateTime? Done;
        // False for the stop legs of an OAO group until its opening leg fills.
        public bool Active = true;
        // The holding a close takes from first.
        public string CloseId;
        // The keys of the GroupId sections: OAOGroup, SEQ, OCOGroup, TRIGGER, TOLER.
        public Dictionary<string, string> Group;

        public bool Pending
        {
            get { return Order.Status == EOrderStatus.UnCompleted; }
        }

        public bool Is(int bit)
        {
            return (Order.CombinedTypeBit & bit) == bit;
        }
    }

    /// <summary>
    /// One account at the ITS: a row of ledgers.txt (name, role, company, broker, opening cash and
    /// fee rate) and everything that happened to it since the server started.
    /// </summary>
    public class Ledger : Row
    {
        public readonly string Username;
        public readonly DateTime Opened = DateTime.Now;
        public readonly double Opening, FeeRate;
        public double Cash;
        public readonly List<Lot> Lots = new List<Lot>();
        public readonly List<Entry> Orders = new List<Entry>();
        public readonly List<Voucher> Vouchers = new List<Voucher>();
        public readonly List<Closing> Closings = new List<Closing>();

        public Ledger(Dictionary<string, string> f) : base(f)
        {
            Username = f["username"];
            Cash = Opening = Float("cash");
            FeeRate = Float("feeRate");
        }

        public void Book(string type, double amount, string reference, DateTime time)
        {
            Vouchers.Add(new Voucher { Time = time, Type = type, Reference = reference, Before = Cash, Amount = amount });
            Cash += amount;
        }

        public static float Margin(Product p, int qty, float price)
        {
            return qty * price * p.Multiplier * p.MarginRate;
        }

        /// <summary>
        /// A long is worth its Sell quote, a short its Buy quote.
        /// </summary>
        public static float FloatPL(Lot lot, Quote q)
        {
            return lot.BuySell == EBuySell.Buy ? (q.Sell - lot.Price) * lot.Qty * lot.Product.Multiplier
                : (lot.Price - q.Buy) * lot.Qty * lot.Product.Multiplier;
        }

        public IEnumerable<Lot> Held(string symbol, EBuySell side)
        {
            return Lots.Where(l => l.Qty > 0 && l.Product.Symbol == symbol && l.BuySell == side);
        }

        public AccountBasicResultObject Basic()
        {
            return new AccountBasicResultObject
            {
                AcctCode = Username, AccountName = Fields["name"], PMERole = Fields["role"],
                CompanyCode = Fields["company"], BrokerId = Fields["broker"]
            };
        }

        public AccountPositionResultObject Position(string symbol)
        {
            AccountPositionResultObject p = new AccountPositionResultObject { Symbol = symbol };
            int[] qty = new int[3], bod = new int[3], today = new int[3];
            float[] cost = new float[3];
            foreach (Lot lot in Lots.Where(l => l.Product.Symbol == symbol))
            {
                int side = (int)lot.BuySell;
                qty[side] += lot.Qty;
                cost[side] += lot.Qty * lot.Price;
                if (lot.Time >= DateTime.Today) today[side] += lot.OpenQty;
                else bod[side] += lot.Qty + Closings.Where(c => c.Lot == lot && c.Time >= DateTime.Today).Sum(c => c.Qty);
            }
            p.LongPosition = qty[1];
            p.ShortPosition = qty[2];
            p.LongAvgPrice = qty[1] == 0 ? 0 : cost[1] / qty[1];
            p.ShortAvgPrice = qty[2] == 0 ? 0 : cost[2] / qty[2];
            p.BODLongPosition = bod[1];
            p.BODShortPosition = bod[2];
            p.TodayOpenLongQty = today[1];
            p.TodayOpenShortQty = today[2];
            return p;
        }

        public AccountCaptialResultObject Capital(PriceBoard board)
        {
            List<Lot> held = Lots.Where(l => l.Qty > 0).ToList();
            float unreal = held.Sum(l => FloatPL(l, board.Find(l.Product.Symbol)));
            float margin = held.Sum(l => Margin(l.Product, l.Qty, board.Find(l.Product.Symbol).Price));
            float frozen = Orders.Where(e => e.Pending && e.Product != null && e.Order.OpenClose == EOpenClose.Open)
                .Sum(e => Margin(e.Product, e.Order.Qty, e.Order.LimitedPrice > 0 ? e.Order.LimitedPrice : board.Find(e.Product.Symbol).Price));
            float equity = (float)Cash + unreal;
            return new AccountCaptialResultObject
            {
                NetEquity = equity, UnRealPL = unreal, MntMargin = margin, FrozenMargin = frozen,
                TradeLimit = equity - margin - frozen,
                BODTradeLimit = (float)(Cash - Vouchers.Where(v => v.Time >= DateTime.Today).Sum(v => v.Amount)),
                TotalPL = (float)Sum("PL") + unreal,
                TotalDeposit = (float)Sum("COLLECTION"), TotalWithdraw = 0 - (float)Sum("PAYMENT"), Charges = 0 - (float)Sum("ORDER_SETTLEMENT"),
                RiskRatio = equity > 0 ? (margin + frozen) / equity : 0
            };
        }

        private double Sum(string type, DateTime? day = null)
        {
            return Vouchers.Where(v => v.Type == type && (day == null || v.Time.Date == day)).Sum(v => v.Amount);
        }

        /// <summary>
        /// One row a day from the opening of the ledger; floating P/L and margin are known for
        /// today only.
        /// </summary>
        public BalanceListReportObject BalanceList(DateTime from, DateTime to, PriceBoard board)
        {
            BalanceListReportObject list = new BalanceListReportObject();
            for (DateTime day = from < Opened.Date ? Opened.Date : from; day <= to && day <= DateTime.Today; day = day.AddDays(1))
            {
                DateTime d = day;
                AccountCaptialResultObject now = d == DateTime.Today ? Capital(board) : new AccountCaptialResultObject();
                double start = Opening + Vouchers.Where(v => v.Time < d).Sum(v => v.Amount);
                double moved = Vouchers.Where(v => v.Time.Date == d).Sum(v => v.Amount);
                list.ClientBalance.Add(new BalanceReportObject
                {
                    Date = d, LastBalance = start, Deposit = Sum("COLLECTION", d), Withdraw = 0 - Sum("PAYMENT", d),
                    PL = Sum("PL", d), FloatPL = now.UnRealPL, Commission = 0 - Sum("ORDER_SETTLEMENT", d),
                    CurrentBalance = start + moved + now.UnRealPL, MarginUsed = now.MntMargin
                });
            }
            return list;
        }

        public CashFlowListReportObject CashFlowList(DateTime from, DateTime to)
        {
            CashFlowListReportObject list = new CashFlowListReportObject();
            list.CashFlowQuery.AddRange(Vouchers.Where(v => In(v.Time, from, to)).Select(v => new CashFlowReportObject
            {
                TradeDate = v.Time.Date, Date = v.Time, VoucherType = v.Type, BeforeBalance = v.Before,
                VoucherAmount = v.Amount, AmountAfter = v.Before + v.Amount, Reference = v.Reference
            }));
            return list;
        }

        public OpenPositionListReportObject OpenPositionList(DateTime from, DateTime to, PriceBoard board)
        {
            OpenPositionListReportObject list = new OpenPositionListReportObject();
            list.OpenPositionQuery.AddRange(Lots.Where(l => l.Qty > 0 && In(l.Time, from, to)).Select(l =>
            {
                Quote q = board.Find(l.Product.Symbol);
                bool buy = l.BuySell == EBuySell.Buy;
                return new OpenPositionReportObject
                {
                    Date = l.Time.Date, TradeDate = l.Time, OrderNo = l.OrderNumber, ProductCode = l.Product.Symbol,
                    ProductName = l.Product.NameCN, BS = buy ? 0 : 1, BQty = buy ? l.Qty : 0, SQty = buy ? 0 : l.Qty,
                    OpenPositionPrice = l.Price, HoldPositionPrice = l.Price, CurrentPrice = buy ? q.Sell : q.Buy,
                    FloatPL = FloatPL(l, q), MarginUsed = Margin(l.Product, l.Qty, q.Price),
                    MarginRatio = (l.Product.MarginRate * 100) + "%"
                };
            }));
            return list;
        }

        public ClosePositionListReportObject ClosePositionList(DateTime from, DateTime to)
        {
            ClosePositionListReportObject list = new ClosePositionListReportObject();
            list.ClosePositionQuery.AddRange(Closings.Where(c => In(c.Time, from, to)).Select(c =>
            {
                bool buy = c.Entry.Order.BuySell == EBuySell.Buy;
                return new ClosePositionReportObject
                {
                    Date = c.Time, OpenTime = c.Lot.Time, OffsetOrderNo = c.Entry.Order.OrderNumber, OpenOrderNo = c.Lot.OrderNumber,
                    ProductCode = c.Lot.Product.Symbol, ProductName = c.Lot.Product.NameCN, OffsetBS = buy ? 0 : 1,
                    OpenBS = buy ? "1" : "0", BQty = buy ? c.Qty : 0, SQty = buy ? 0 : c.Qty, Charge = c.Charge, PL = c.PL,
                    OffsetPrice = c.Price, OpenPrice = c.Lot.Price, HoldPrice = c.Lot.Price
                };
            }));
            return list;
        }

        /// <summary>
        /// Every order but market orders and cash moves. A cancel the user asked for is -1, one
        /// the ITS made (the other leg of a group, no holding left) 9.
        /// </summary>
        public LimitOrderListReportObject LimitOrderList(DateTime from, DateTime to)
        {
            LimitOrderListReportObject list = new LimitOrderListReportObject();
            list.LimitOrderQuery.AddRange(Orders.Where(e => e.Product != null && e.Order.SubmitType != 1 && In(e.Time, from, to)).Select(e =>
            {
                OrderBookObject o = e.Order;
                bool buy = o.BuySell == EBuySell.Buy;
                int type = e.Is((int)OrderObject.CombinedType.StopLoss) ? 3 : e.Is((int)OrderObject.CombinedType.StopGain) ? 4 : 2;
                return new LimitOrderReportObject
                {
                    OpenDate = e.Time, OrderTime = e.Time, OffsetTime = e.Done, OrderNo = o.OrderNumber,
                    ProductCode = o.StockSymbol, ProductName = e.Product.NameCN, PositionType = o.OpenClose == EOpenClose.Open ? "1" : "2",
                    BS = buy ? "0" : "1", FOOrderType = type, BQty = buy ? o.Qty : 0, SQty = buy ? 0 : o.Qty,
                    DealStatus = o.Status == EOrderStatus.Completed ? 1 : o.Status != EOrderStatus.Canceled ? 0
                        : o.StatusText == "Manual Cancelled" || o.StatusText == "Default Cancelled" ? -1 : 9,
                    LimitPrice = type == 2 ? o.LimitedPrice : 0, StopLossPrice = type == 3 ? o.LimitedPrice : 0,
                    StopProfitPrice = type == 4 ? o.LimitedPrice : 0,
                    TranPrice = o.Status == EOrderStatus.Completed ? o.Price : (double?)null
                };
            }));
            return list;
        }

        private static bool In(DateTime time, DateTime from, DateTime to)
        {
            return time.Date >= from && time.Date <= to;
        }
    }
}
