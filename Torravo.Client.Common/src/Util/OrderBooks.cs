/*
 * Keeps the client's book of order reports in one shared instance, keyed by a derived order id,
 * and sends new orders, cancels and changes to ITSService. AddOrderBook sorts each report into a
 * deal type and derives its key, then merges it into the stored entry through the update method
 * for that type. A stop-gain/loss group collects its legs in AllOrder, rebuilds its prices,
 * direction, cancel ids and status from them on every report, and splits a filled opening leg into
 * its own entry. GetList and CheckLimitOrder read the book, and a closing market order is checked
 * against the position, less pending quantity, before it is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using System.Windows.Forms;
using System.Reflection;
using log4net;

namespace Torravo.Client.Common.Util
{
    public class OrderBooks
    {
        private static readonly ILog mlogger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Masks for CombinedTypeBit: a test passes only when every bit of the mask is set, so the
        /// Combined | StopLoss test further down needs both bits.
        /// </summary>
        private const int Combined = (int)OrderObject.CombinedType.Combined;
        private const int StopGain = (int)OrderObject.CombinedType.StopGain;
        private const int StopLoss = (int)OrderObject.CombinedType.StopLoss;
        private const int Order2Trace = (int)OrderObject.CombinedType.Order2Trace;
        
        /// <summary>
        /// Created once with the class; the constructor is private, so Instance returns this same
        /// object to every caller.
        /// </summary>
        private static OrderBooks mInstance = new OrderBooks();
        /// <summary>
        /// Keyed by OrderId as ParseOrderNumber sets it: the order number for a single order, the
        /// group id for a stop-gain/loss group, and the OCO group id or an "O"-suffixed key for a
        /// split-off opening leg.
        /// </summary>
        private Dictionary<string, OrderBookObject> mOrderBooks = new Dictionary<string, OrderBookObject>();
        private Order mOrderUtil = new Order();
        /// <summary>
        /// GetList holds this lock while it walks the book.
        /// </summary>
        private object mSync = new object();

        public delegate void CancelOrderByMarket(OrderBookObject oOrder);
        /// <summary>
        /// CancelLimitOrder calls this with each pending order the user agrees to cancel; while it
        /// is null, agreeing cancels nothing, but the close still goes ahead.
        /// </summary>
        public CancelOrderByMarket OnCancelOrder;

        private OrderBooks()
        {

        }

        public static OrderBooks Instance()
        {
            return mInstance;
        }

        /// <summary>
        /// Merges one order report into the book. The report is classified before its key is
        /// derived, because ParseOrderNumber branches on the DealType just set. The key then finds
        /// the entry to update, or the report itself becomes the entry. A null report is ignored.
        /// </summary>
        public void AddOrderBook(OrderBookObject oOrgOrder)
        {
            if (oOrgOrder == null)
            {
                return;
            }

            //Parse order type
            ParseOrderType(oOrgOrder);
            ParseOrderNumber(oOrgOrder);

            OrderBookObject oCurOrder = null;
            if (mOrderBooks.ContainsKey(oOrgOrder.OrderId))
            {
                oCurOrder = mOrderBooks[oOrgOrder.OrderId];
            }
            else
            {
                oCurOrder = oOrgOrder;
            }

            // Dispatch follows the stored entry's DealType, not the report's. Once a group has
            // been reduced to one exit leg, its entry reads StopGainOrder or StopLossOrder, so
            // later reports for that group, parsed as StopGainLossOrder, go to the single-order
            // update.
            switch (oCurOrder.DealType)
            {
                case EDealType.MarketOrder:
                    UpdateMarketOrderType(oCurOrder, oOrgOrder);
                    break;
                case EDealType.LimitOrder:
                    UpdateLimitOrderType(oCurOrder, oOrgOrder);
                    break;
                case EDealType.TraceOrder:
                    UpdateTraceOrderType(oCurOrder, oOrgOrder);
                    break;
                case EDealType.StopGainOrder:
                    UpdateStopGainOrderType(oCurOrder, oOrgOrder);
                    break;
                case EDealType.StopLossOrder:
                    UpdateStopLossOrderType(oCurOrder, oOrgOrder);
                    break;
                case EDealType.StopGainLossOrder:
                    // A new group entry is a clone, so the stored aggregate is written separately
                    // from the report, which UpdateStopGainLossOrderType files in AllOrder as a
                    // leg.
                    if (oCurOrder == oOrgOrder)
                    {
                        oCurOrder = oOrgOrder.Clone();
                    }
                    UpdateStopGainLossOrderType(oCurOrder, oOrgOrder);
                    break;
            }
            // A new report whose DealType matches no case is stored as received; for an existing
            // entry, such a report changes nothing.
            mOrderBooks[oOrgOrder.OrderId] = oCurOrder;
        }

        /// <summary>
        /// Picks the deal type by precedence: the market submit type, then the trace bit, then any
        /// non-empty GroupId, then the stop-gain bit, the stop-loss bit and finally the limit
        /// submit type. A leg carrying both a GroupId and the StopGain bit is therefore a
        /// StopGainLossOrder, and a report matching none keeps the DealType it came with.
        /// </summary>
        private void ParseOrderType(OrderBookObject n)
        {
            if (n.SubmitType == (int)OrderObject.OrderInstruction.MarketOrder)
            {
                n.DealType = EDealType.MarketOrder;
            }
            else if ((n.CombinedTypeBit & Order2Trace) == Order2Trace)
            {
                n.DealType = EDealType.TraceOrder;
            }
            else if (!string.IsNullOrEmpty(n.GroupId))
            {
                n.DealType = EDealType.StopGainLossOrder;
            }
            else if ((n.CombinedTypeBit & StopGain) == StopGain)
            {
                n.DealType = EDealType.StopGainOrder;
            }
            else if ((n.CombinedTypeBit & StopLoss) == StopLoss)
            {
                n.DealType = EDealType.StopLossOrder;
            }
            else if (n.SubmitType == (int)OrderObject.OrderInstruction.LimitOrder)
            {
                n.DealType = EDealType.LimitOrder;
            }
        }

        /// <summary>
        /// Gives grouped orders the group id as their key, so all legs share one book entry. For
        /// "OAO:OAOGroup=123,SEQ=1", the text between the fixed prefix and the first comma gives
        /// "123"; for "OCO:OCOGroup=456", everything after the prefix gives "456". Any other group
        /// id, and every non-group order, uses its own OrderNumber.
        /// </summary>
        private void ParseOrderNumber(OrderBookObject n)
        {
            if (n.DealType == EDealType.StopGainLossOrder)
            {
                if (n.GroupId.StartsWith("OAO"))
                {
                    int nIndex = "OAO:OAOGroup=".Length;
                    int nEndIndex = n.GroupId.IndexOf(',');
                    if (nEndIndex != -1)
                    {
                        n.OrderId = n.GroupId.Substring(nIndex, nEndIndex - nIndex);
                    }
                    else
                    {
                        n.OrderId = n.GroupId.Substring(nIndex);
                    }
                }
                else if (n.GroupId.StartsWith("OCO"))
                {
                    int nIndex = "OCO:OCOGroup=".Length;
                    n.OrderId = n.GroupId.Substring(nIndex);
                }
                else
                {
                    n.OrderId = n.OrderNumber;
                }
            }
            else
            {
                n.OrderId = n.OrderNumber;
            }
        }

        /// <summary>
        /// Copies only the fields a new report can change; the symbol, side, OrderNumber, GroupId
        /// and DealType of a stored entry stay as first received.
        /// </summary>
        private void UpdateBasicInfo(OrderBookObject n, OrderBookObject o)
        {
            n.LimitedPrice = o.LimitedPrice;
            n.TranscationNumber = o.TranscationNumber;
            n.OrderId = o.OrderId;
            n.Price = o.Price;
            n.Qty = o.Qty;
            n.QueueQty = o.QueueQty;
            n.Status = o.Status;
        }

        private void UpdateMarketOrderType(OrderBookObject n, OrderBookObject o)
        {
            UpdateBasicInfo(n, o);
        }

        private void UpdateLimitOrderType(OrderBookObject n, OrderBookObject o)
        {
            UpdateBasicInfo(n, o);

            // CancelIds is rebuilt on every report and holds just the entry's own OrderNumber;
            // DelegatePrice takes the report's limit price.
            n.CancelIds = new List<string>();
            n.CancelIds.Add(n.OrderNumber);
            n.DelegatePrice = o.LimitedPrice;
        }

        /// <summary>
        /// Reads trigger and tolerance from GroupId sections like "TRACE:TRIGGER=12.5,TOLER=0.3".
        /// float.Parse throws on a malformed value; the values are written in the invariant culture.
        /// </summary>
        private void UpdateTraceOrderType(OrderBookObject n, OrderBookObject o)
        {
            UpdateBasicInfo(n, o);

            n.CancelIds = new List<string>();
            n.CancelIds.Add(n.OrderNumber);

            // GroupId comes from the stored entry, which for a new order is the report itself.
            // Sections without "TRACE:" and keys other than TRIGGER= and TOLER= are skipped, and a
            // missing key leaves its field as it was. A null GroupId throws at Split.
            string szGroupId = n.GroupId;
            string[] szSections = szGroupId.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string szSection in szSections)
            {
                if (szSection.StartsWith("TRACE:"))
                {
                    string szTrace = szSection.Substring("TRACE:".Length);
                    string[] szTraceValues = szTrace.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string szTraceValue in szTraceValues)
                    {
                        if (szTraceValue.StartsWith("TRIGGER="))
                        {
                            n.DelegatePrice = float.Parse(szTraceValue.Substring("TRIGGER=".Length), CultureInfo.InvariantCulture);
                        }
                        else if (szTraceValue.StartsWith("TOLER="))
                        {
                            n.MaxDeltaPrice = float.Parse(szTraceValue.Substring("TOLER=".Length), CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        private void UpdateStopGainOrderType(OrderBookObject n, OrderBookObject o)
        {
            UpdateBasicInfo(n, o);
            // Order matters: the limit price just copied becomes the stop-gain trigger and is then
            // cleared, so a report with LimitedPrice 12.5 leaves StopGainPrice 12.5, DelegatePrice
            // 12.5 and LimitedPrice 0.
            n.StopGainPrice = n.LimitedPrice;
            n.LimitedPrice = 0f;

            n.CancelIds = new List<string>();
            n.CancelIds.Add(n.OrderNumber);
            n.DelegatePrice = o.LimitedPrice;
        }

        private void UpdateStopLossOrderType(OrderBookObject n, OrderBookObject o)
        {
            UpdateBasicInfo(n, o);
            // Same move as the stop-gain case: the copied limit price becomes StopLossPrice, and
            // LimitedPrice is reset to 0.
            n.StopLossPrice = n.LimitedPrice;
            n.LimitedPrice = 0f;

            n.CancelIds = new List<string>();
            n.CancelIds.Add(n.OrderNumber);
            n.DelegatePrice = o.LimitedPrice;
        }

        /// <summary>
        /// Rebuilds a stop-gain/loss group from all its legs on each report. It takes prices and
        /// direction from the legs' group sections, then splits off a filled opening leg, collapses
        /// the group to a single exit order, and rebuilds the cancel list and status. Unlike the
        /// single-order updates it never calls UpdateBasicInfo, so fields not set below keep their
        /// first values.
        /// </summary>
        private void UpdateStopGainLossOrderType(OrderBookObject n, OrderBookObject o)
        {
            if (n.AllOrder == null)
            {
                n.AllOrder = new Dictionary<string, OrderBookObject>();
            }
            // Legs are keyed by OrderNumber, so a repeat report for a leg replaces its earlier
            // copy.
            n.AllOrder[o.OrderNumber] = o;

            OrderBookObject oOpenCloseOrder = null;
            string szOCO = null;
            n.Qty = o.Qty;
            // Every stored leg is rescanned in dictionary order, and each match overwrites its
            // field, so when two legs set the same field the one enumerated last wins.
            foreach (OrderBookObject r in n.AllOrder.Values)
            {
                string szGroupId = r.GroupId;
                string[] szSections = szGroupId.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string szSection in szSections)
                {
                    if (szSection.StartsWith("OAO:"))
                    {
                        // Within an OAO section the StopGain bit is tested first. Stop-loss needs
                        // both the Combined and StopLoss bits, and Combined alone marks the entry
                        // leg. A leg with StopLoss but not Combined sets no price here.
                        if ((r.CombinedTypeBit & StopGain) == StopGain)
                        {
                            n.StopGainPrice = r.LimitedPrice;
                        }
                        else if ((r.CombinedTypeBit & (Combined | StopLoss)) == (Combined | StopLoss))
                        {
                            n.StopLossPrice = r.LimitedPrice;
                        }
                        else if ((r.CombinedTypeBit & Combined) == Combined)
                        {
                            n.LimitedPrice = r.LimitedPrice;
                        }

                        if (r.Status == EOrderStatus.Completed)
                        {
                            n.Price = r.Price;
                        }

                        string[] szOAOValues = szSection.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string szOAOValue in szOAOValues)
                        {
                            // Splitting on ',' also yields the "OAO:OAOGroup=..." piece, which
                            // never equals "SEQ=1". Only the leg marked SEQ=1 is the opening leg,
                            // and it sets the group's side, entry price, open/close and
                            // transaction number.
                            if (szOAOValue == "SEQ=1")
                            {
                                n.BuySell = r.BuySell;
                                n.DelegatePrice = r.LimitedPrice;
                                n.OpenClose = r.OpenClose;
                                n.TranscationNumber = r.TranscationNumber;

                                if (r.Status == EOrderStatus.Completed)
                                {
                                    // A filled opening leg is copied and relabelled as a limit
                                    // order so it can be stored below as its own book entry.
                                    oOpenCloseOrder = r.Clone();
                                    oOpenCloseOrder.DealType = EDealType.LimitOrder;
                                }
                            }
                        }
                    }
                    else if (szSection.StartsWith("OCO:"))
                    {
                        // The text after "OCO:OCOGroup=" in the last OCO section seen becomes the
                        // key of the split-off opening order. Here stop-loss needs only the
                        // StopLoss bit, and each exit leg's order number is kept.
                        int nIndex = "OCO:OCOGroup=".Length;
                        szOCO = szSection.Substring(nIndex);

                        if ((r.CombinedTypeBit & StopGain) == StopGain)
                        {
                            n.StopGainPrice = r.LimitedPrice;
                            n.StopGainOrderNumber = r.OrderNumber;
                        }
                        else if ((r.CombinedTypeBit & StopLoss) == StopLoss)
                        {
                            n.StopLossPrice = r.LimitedPrice;
                            n.StopLossOrderNumber = r.OrderNumber;
                        }

                        if (r.Status == EOrderStatus.Completed)
                        {
                            n.Price = r.Price;
                            n.TranscationNumber = r.TranscationNumber;
                        }
                    }
                }
            }
            if (oOpenCloseOrder != null)
            {
                // Without an OCO section, the split-off key is the opening leg's OrderId plus "O",
                // so a group keyed "123" stores its filled opening order as "123O". The leg then
                // leaves AllOrder, and the group turns into a close in the opposite direction: a
                // filled Buy opening leaves a Sell close.
                if (szOCO == null)
                {
                    szOCO = oOpenCloseOrder.OrderId + "O";
                }

                oOpenCloseOrder.OrderId = szOCO;
                mOrderBooks[szOCO] = oOpenCloseOrder;

                n.AllOrder.Remove(oOpenCloseOrder.OrderNumber);
                n.OpenClose = EOpenClose.Close;
                if (oOpenCloseOrder.BuySell == EBuySell.Buy)
                {
                    n.BuySell = EBuySell.Sell;
                }
                else
                {
                    n.BuySell = EBuySell.Buy;
                }
                // OpenLimitDone stays set on the stored entry, so the collapse check below also
                // runs on later reports, not only on the one that split the opening leg off.
                n.OpenLimitDone = true;
            }
            if (n.OpenLimitDone)
            {
                // With the opening filled and one exit leg left, the group entry becomes a plain
                // stop-gain or stop-loss order under that leg's order number, and AddOrderBook
                // then routes later reports to the single-order update.
                if (n.AllOrder.Count == 1)
                {
                    foreach (OrderBookObject r in n.AllOrder.Values)
                    {
                        if ((r.CombinedTypeBit & StopGain) == StopGain)
                        {
                            n.DealType = EDealType.StopGainOrder;
                            n.OrderNumber = r.OrderNumber;
                        }
                        else if ((r.CombinedTypeBit & StopLoss) == StopLoss)
                        {
                            n.DealType = EDealType.StopLossOrder;
                            n.OrderNumber = r.OrderNumber;
                        }
                    }
                }
            }
            if (n.CancelIds == null)
            {
                n.CancelIds = new List<string>();
            }

            // The cancel list is rebuilt from scratch from every leg still UnCompleted, for
            // example both exit legs of an open group, so the entry's CancelIds names every
            // pending leg.
            n.CancelIds.Clear();
            foreach (OrderBookObject r in n.AllOrder.Values)
            {
                if (r.Status == EOrderStatus.UnCompleted)
                {
                    n.CancelIds.Add(r.OrderNumber);
                }
            }
            if (o.Status == EOrderStatus.UnCompleted)
            {
                if (!n.CancelIds.Contains(o.OrderNumber))
                {
                    n.CancelIds.Add(o.OrderNumber);
                }
            }
            {
                // Multi-leg status: Canceled only if every leg is canceled; Completed if every leg
                // is canceled or filled; otherwise the previous status is kept. A single leg held
                // passes its own status through, also when it is the exit leg left after the filled
                // opening leg was split off.
                if (n.AllOrder.Count > 1)
                {
                    
                    bool allcancel = true;

                    foreach (OrderBookObject r in n.AllOrder.Values)
                    {
                        if (r.Status != EOrderStatus.Canceled)
                        {
                            allcancel = false;
                        }
                    }
                    if (allcancel)
                    {
                        n.Status = EOrderStatus.Canceled;
                    }

                    if (!allcancel)
                    {
                        bool alldone = true;

                        foreach (OrderBookObject r in n.AllOrder.Values)
                        {
                            if (r.Status != EOrderStatus.Canceled && r.Status != EOrderStatus.Completed)
                            {
                                alldone = false;
                            }
                        }
                        if (alldone)
                        {
                            n.Status = EOrderStatus.Completed;
                        }
                    }
                }
                else
                {
                    // If no legs remain, for instance when the only leg recorded was the filled
                    // opening leg just split off, the report's own status stands.
                    n.Status = o.Status;
                    foreach (OrderBookObject r in n.AllOrder.Values)
                    {
                        n.Status = r.Status;
                    }
                }
            }
        }

        /// <summary>
        /// Keys are book OrderIds, so a group is removed by its group id, not by a leg's order
        /// number; an unknown key does nothing.
        /// </summary>
        public void RemoveOrderBook(string orderNumber)
        {
            if (mOrderBooks.ContainsKey(orderNumber))
            {
                mOrderBooks.Remove(orderNumber);
            }
        }

        public void ClearOrderBooks()
        {
            mOrderBooks.Clear();
        }

        /// <summary>
        /// Doing, Success and Cash are aliases with the same values as LimitOrder, Completed and
        /// CashInOut, so they select the same entries.
        /// </summary>
        public enum SearchType
        {
            All,
            CashInOut, 
            LimitOrder,
            Completed,
            Doing = LimitOrder,
            Success = Completed,
            Cash = CashInOut
        }

        /// <summary>
        /// Builds a new list on each call, under mSync, holding the live book entries. CashInOut
        /// returns only entries with symbol "CNY", LimitOrder and Completed leave those out, and
        /// All returns everything. LimitOrder picks UnCompleted entries and Completed picks
        /// Completed ones, so a canceled non-CNY entry appears only under All.
        /// </summary>
        public List<OrderBookObject> GetList(SearchType type)
        {
            List<OrderBookObject> orders = new List<OrderBookObject>();
            lock (mSync)
            {
                foreach (KeyValuePair<string, OrderBookObject> lp in mOrderBooks)
                {
                    OrderBookObject o = lp.Value;

                    if (type == SearchType.All)
                    {
                        orders.Add(o);
                    }
                    else if (type == SearchType.CashInOut)
                    {
                        if (o.StockSymbol == "CNY")
                        {
                            orders.Add(o);
                        }
                    }
                    else if (type == SearchType.LimitOrder)
                    {
                        if (o.Status == EOrderStatus.UnCompleted && o.StockSymbol != "CNY")
                        {
                            orders.Add(o);
                        }
                    }
                    else if (type == SearchType.Completed)
                    {
                        if (o.Status == EOrderStatus.Completed && o.StockSymbol != "CNY")
                        {
                            orders.Add(o);
                        }
                    }
                }
            }
            return orders;
        }

        /// <summary>
        /// Tells whether qty fits the free position. A Buy draws on the short position and a Sell
        /// on the long one, less the Qty of every UnCompleted entry with the same symbol, side and
        /// open/close. With a long position of 10 and pending sell closes of 6, the balance is 4,
        /// so qty 4 passes and qty 5 fails. No position for the symbol fails the check.
        /// </summary>
        public bool CheckLimitOrder(string symbol, EBuySell buySell, EOpenClose openClose, int qty)
        {
            int nPosition = 0;
            int nOrderBookQty = 0;
            int nBalance = 0;

            //Get Position
            AccountPositionResultObject oPosition = HoldPosition.Instance().GetPosition(symbol);
            if (oPosition == null)
            {
                mlogger.InfoFormat("CheckLimitOrder: Position is null {0},{1},{2},{3}", symbol, buySell, openClose, qty);
                return false;
            }

            if (buySell == EBuySell.Buy)
            {
                nPosition = oPosition.ShortPosition;
            }
            else
            {
                nPosition = oPosition.LongPosition;
            }

            //Get Order books orders
            foreach (var kv in mOrderBooks)
            {
                OrderBookObject oOrder = kv.Value;
                if (oOrder.Status == EOrderStatus.UnCompleted &&
                    oOrder.StockSymbol == symbol &&
                    oOrder.BuySell == buySell &&
                    oOrder.OpenClose == openClose)
                {
                    nOrderBookQty += oOrder.Qty;
                }
            }

            nBalance = nPosition - nOrderBookQty;
            mlogger.InfoFormat("CheckLimitOrder: Check qty: {0},{1},{2},{3}", symbol, nPosition, nOrderBookQty, qty);
            if (qty <= nBalance)
            {
                mlogger.Info("CheckLimitOrder: Check Passed");
                return true;
            }
            else
            {
                mlogger.Info("CheckLimitOrder: Check Failed");
                return false;
            }
        }

        /// <summary>
        /// Returns true at once when the free position covers qty. Otherwise it gathers the
        /// conflicting pending entries and asks the user with a Yes/No box. Yes hands each entry to
        /// OnCancelOrder and returns true without waiting for the cancels to take effect; No
        /// returns false.
        /// </summary>
        private bool CancelLimitOrder(string symbol, EBuySell buySell, EOpenClose openClose, int qty)
        {
            bool bCheck = CheckLimitOrder(symbol, buySell, openClose, qty);

            if (bCheck)
            {
                return true;
            }

            //Get Order books orders
            List<OrderBookObject> olst = new List<OrderBookObject>();
            foreach (var kv in mOrderBooks)
            {
                OrderBookObject oOrder = kv.Value;
                if (oOrder.Status == EOrderStatus.UnCompleted &&
                    oOrder.StockSymbol == symbol &&
                    oOrder.BuySell == buySell &&
                    oOrder.OpenClose == openClose)
                {
                    olst.Add(oOrder);
                }
            }

            if (MessageBox.Show("是否取消所有止盈止损单并且市价平仓？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                mlogger.Info("CancelLimitOrder: Cancel queue orders");
                foreach (OrderBookObject oOrder in olst)
                {
                    if (OnCancelOrder != null)
                    {
                        OnCancelOrder(oOrder);
                    }
                }
                return true;
            }

            mlogger.Info("CancelLimitOrder: Cancel market order");
            return false;
        }

        public void PlaceMarketOrder(string accoundId, string accountPassword, string sessionKey, string counterParty, string symbol, float marketPrice, int qty, EBuySell buySell, EOpenClose openClose, string closeTradeNo, float maxDeltaPrice = 0)
        {
            // Only closing orders go through the position check; when it fails and the user
            // declines to cancel the pending orders, nothing is sent. Opening orders are sent
            // directly.
            if (openClose == EOpenClose.Close)
            {
                if (!CancelLimitOrder(symbol, buySell, openClose, qty))
                {
                    mlogger.InfoFormat("Cannot place market order: {0},{1},{2},{3}", symbol, buySell, openClose, qty);
                    return;
                }
               
            }
            OrderObject oOrder = mOrderUtil.CreateMarketOrder(accoundId, accountPassword, sessionKey, counterParty, symbol, marketPrice, qty, buySell, openClose, closeTradeNo, maxDeltaPrice);
            ITSService.Instance().PlaceOrder(oOrder);
        }

        /// <summary>
        /// Like the other Place methods, this builds the order objects through mOrderUtil and hands
        /// them to ITSService; the book itself is not changed here.
        /// </summary>
        public void PlaceLimitOpenOrder(string accoundId, string accountPassword, string sessionKey, string counterParty, string symbol, int qty, float price, EBuySell buySell, float stopGainPrice = 0, float stopLossPrice = 0)
        {
            List<OrderObject> lOrder = mOrderUtil.CreateLimitOpenOrder(accoundId, accountPassword, sessionKey, counterParty, symbol, qty, price, buySell, stopGainPrice, stopLossPrice);
            ITSService.Instance().PlaceOrder(lOrder);
        }

        public void PlaceStopGainLossCloseOrder(string accoundId, string accountPassword, string sessionKey, string counterParty, string symbol, int qty, float stopGainPrice, float stopLossPrice, EBuySell buySell, string closeTradeId)
        {
            List<OrderObject> lOrder = mOrderUtil.CreateStopGainLossCloseOrder(accoundId, accountPassword, sessionKey, counterParty, symbol, qty, stopGainPrice, stopLossPrice, buySell, closeTradeId);
            ITSService.Instance().PlaceOrder(lOrder);
        }

        public void PlaceCloseReverseOrder(string accoundId, string accountPassword, string sessionKey, string counterParty, string symbol, int qty, EBuySell buySell, string closeTradeId, float marketPrice = 0, float maxDeltaPrice = 0)
        {
            List<OrderObject> lOrder = mOrderUtil.CreateCloseReverseOrder(accoundId, accountPassword, sessionKey, counterParty, symbol, qty, buySell, closeTradeId, marketPrice, maxDeltaPrice);
            ITSService.Instance().PlaceOrder(lOrder);
        }

        public void PlaceTraceOrder(string accoundId, string accountPassword, string sessionKey, string counterParty, string symbol, EUpDown upDown, int qty, float price, float maxDeltaPrice = 0)
        {
            OrderObject oOrder = mOrderUtil.CreateTraceOrder(accoundId, accountPassword, sessionKey, counterParty, symbol, upDown, qty, price, maxDeltaPrice);
            ITSService.Instance().PlaceOrder(oOrder);
        }

        /// <summary>
        /// Sends one cancel message per id with the given memo; a null or empty list sends nothing.
        /// </summary>
        public void CancelOrder(string accoundId, string accountPassword, List<string> cancelIds, string memo = "Default Cancelled")
        {
            if (cancelIds == null || cancelIds.Count == 0)
            {
                return;
            }

            // A copy: the list is the order's own, which the connector thread rebuilds as reports come in.
            foreach (string cancelId in cancelIds.ToArray())
            {
                OrderCancelOrder oCancelObject = new OrderCancelOrder();
                oCancelObject.AccountId = accoundId;
                oCancelObject.AccountPassword = accountPassword;
                oCancelObject.OrderNumber = cancelId;
                oCancelObject.Memo = memo;
                ITSService.Instance().CancelOrder(oCancelObject);
            }
        }

        /// <summary>
        /// Sends one change request that sets the order's limit price and quantity; the book is not
        /// updated here.
        /// </summary>
        public void ChangeOrder(string accoundId, string accountPassword, string sessionKey, string orderNumber, float limitPrice, int qty)
        {
            OrderChangeObject oChangeObject = new OrderChangeObject();
            oChangeObject.AccountId = accoundId;
            oChangeObject.AccountPassword = accountPassword;
            oChangeObject.SessionKey = sessionKey;
            oChangeObject.OrderNumber = orderNumber;
            oChangeObject.LimitedPrice = limitPrice;
            oChangeObject.Qty = qty;

            ITSService.Instance().ChangeOrder(oChangeObject);
        }
    }
}
