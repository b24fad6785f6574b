/*
 * Fetches one report list per call. Each public getter passes its path segment to Query, which
 * joins the base address from Connect with the escaped account and date range, then deserializes
 * the XML reply into the requested type. Connect sets the base, so it comes before any query.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Service
{
    /// <summary>
    /// Reads the report lists of an account from the report server over HTTP. Each query is
    /// synchronous, throws on failure and keeps nothing between calls, so several threads may
    /// query at once.
    /// </summary>
    public class ReportService
    {
        private static readonly ReportService Report = new ReportService();

        /// <summary>
        /// Volatile, so a Connect on one thread is seen by queries on other threads.
        /// </summary>
        private volatile string _Url;

        private ReportService()
        {
        }

        public static ReportService Instance()
        {
            return ReportService.Report;
        }

        public void Connect(string url)
        {
            _Url = url.TrimEnd('/');
        }

        public BalanceListReportObject GetBalanceList(string account, string start, string end)
        {
            return Query<BalanceListReportObject>("balance", account, start, end);
        }

        public CashFlowListReportObject GetCashFlowList(string account, string start, string end)
        {
            return Query<CashFlowListReportObject>("cashflow", account, start, end);
        }

        public OpenPositionListReportObject GetOpenPositionList(string account, string start, string end)
        {
            return Query<OpenPositionListReportObject>("openposition", account, start, end);
        }

        public ClosePositionListReportObject GetClosePositionList(string account, string start, string end)
        {
            return Query<ClosePositionListReportObject>("closeposition", account, start, end);
        }

        public LimitOrderListReportObject GetLimitOrderList(string account, string start, string end)
        {
            return Query<LimitOrderListReportObject>("limitorder", account, start, end);
        }

        private T Query<T>(string list, string account, string start, string end)
        {
            // Escaping keeps an "&" or space in a value from splitting the query; "a b" becomes
            // "a%20b".
            string url = string.Format("{0}/{1}?account={2}&start={3}&end={4}", _Url, list,
                Uri.EscapeDataString(account), Uri.EscapeDataString(start), Uri.EscapeDataString(end));
            using (XmlReader reader = XmlReader.Create(url))
            {
                // The reply's root element must match T, or Deserialize throws
                // InvalidOperationException.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
