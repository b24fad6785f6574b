using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// The holdings one by one, built from order reports: every filled opening order (and every
    /// open position of the previous day, status eOrderStatus_Accepted) is one holding; a filled
    /// close takes its quantity from the holding named by "Close:InternalId;" in its Memo first,
    /// (or, for the stop legs of an OAO group, from the holding its opening leg made), then from
    /// the oldest holdings of the symbol on the other side. Cash orders ("CNY") and orders not
    /// filled are left out, and each order is counted once.
    /// </summary>
    public class HoldDetail
    {
        private static HoldDetail mInstance = new HoldDetail();
        private List<HoldDetailGroupObject> mGroups = new List<HoldDetailGroupObject>();
        private HashSet<string> mCounted = new HashSet<string>();
        private Dictionary<string, string> mGroupOpenings = new Dictionary<string, string>();

        private HoldDetail()
        {
        }

        public static HoldDetail Instance()
        {
            return mInstance;
        }

        public void AddOrderBook(OrderBookObject order)
        {
            if (order == null || order.StockSymbol == "CNY" || (order.Status != EOrderStatus.Completed && order.Status != EOrderStatus.eOrderStatus_Accepted))
            {
                return;
            }
            lock (mGroups)
            {
                if (!mCounted.Add(order.OrderNumber))
                {
                    return;
                }
                string group = order.GroupId != null && order.GroupId.StartsWith("OAO:") ? order.GroupId.Split(',')[0] : null;
                if (order.OpenClose == EOpenClose.Open)
                {
                    if (group != null)
                    {
                        mGroupOpenings[group] = order.OrderNumber;
                    }
                    HoldDetailGroupObject g = new HoldDetailGroupObject();
                    g.TranscationNumber = order.TranscationNumber;
                    g.StockSymbol = order.StockSymbol;
                    g.InternalId = order.OrderNumber;
                    g.CreateTime = order.CreationTime ?? order.OrderTime;
                    g.BuySell = order.BuySell;
                    g.HoldQty = order.Qty;
                    g.Price = order.Price;
                    mGroups.Add(g);
                    return;
                }

                string closeId = CloseId(order.Memo);
                if (closeId == null && group != null)
                {
                    mGroupOpenings.TryGetValue(group, out closeId);
                }
                List<HoldDetailGroupObject> held = mGroups.Where(g => g.StockSymbol == order.StockSymbol && g.BuySell != order.BuySell).OrderBy(g => g.InternalId == closeId ? 0 : 1).ToList();
                int qty = order.Qty;
                foreach (HoldDetailGroupObject g in held)
                {
                    int take = System.Math.Min(qty, g.HoldQty);
                    g.HoldQty -= take;
                    qty -= take;
                    if (g.HoldQty == 0)
                    {
                        mGroups.Remove(g);
                    }
                }
            }
        }

        public List<HoldDetailGroupObject> GetGroupList()
        {
            lock (mGroups)
            {
                return new List<HoldDetailGroupObject>(mGroups);
            }
        }

        private static string CloseId(string memo)
        {
            if (string.IsNullOrEmpty(memo) || !memo.StartsWith("Close:"))
            {
                return null;
            }
            return memo.Substring("Close:".Length).TrimEnd(';');
        }
    }
}
