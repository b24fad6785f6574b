/*
 * Records the alerts that the last send call left unsent and logs each alert with a status. The
 * untransmitted list is shared between threads through sync.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 预警邮件、微信发送。No mail or WeChat service is configured in this program, so nothing is
    /// sent: the status says so and the alerts stay untransmitted for the next batch.
    /// </summary>
    public static class WarnInfoForMailWeChat
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly object sync = new object();
        /// <summary>
        /// This list is only replaced under sync, never changed in place, and readers get copies.
        /// </summary>
        private static List<AlertResultObject> unTransmitted = new List<AlertResultObject>();

        public static List<AlertResultObject> GetUnTransmitted()
        {
            lock (sync)
            {
                // The copy is made under the lock, so callers can iterate without holding sync and
                // cannot alter the stored list.
                return new List<AlertResultObject>(unTransmitted);
            }
        }

        public static string SendMail(List<AlertResultObject> alerts)
        {
            return Keep(alerts, "未发送：未配置邮件服务");
        }

        public static string SendWeChat(List<AlertResultObject> alerts)
        {
            return Keep(alerts, "未发送：未配置微信服务");
        }

        private static string Keep(List<AlertResultObject> alerts, string status)
        {
            lock (sync)
            {
                // Each call replaces the earlier batch rather than adding to it, so earlier alerts
                // that are not in this list drop out. A null list throws ArgumentNullException.
                unTransmitted = new List<AlertResultObject>(alerts);
            }
            return status;
        }

        public static void SaveMsgLog(List<AlertResultObject> alerts, string status)
        {
            foreach (AlertResultObject alert in alerts)
            {
                // This writes one info line per alert; an empty list logs nothing.
                log.InfoFormat("预警 {0} {1} {2} {3}: {4}", alert.Type, alert.UpdateTime, alert.Condition, alert.Value, status);
            }
        }
    }
}
