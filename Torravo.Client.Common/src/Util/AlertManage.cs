using System;
using System.Collections.Generic;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// Checks every quote against the price rules and every account capital against the account
    /// rules. A rule that is met inside its time-of-day window raises OnAlertResult, at most
    /// FrequencyTimes times and at least FrequencySecond seconds apart; removing a rule forgets
    /// its count.
    /// </summary>
    public class AlertManage
    {
        private static AlertManage mInstance = new AlertManage();
        private List<AlertPriceConfigObject> mPriceConfigs;
        private List<AlertAccountConfigObject> mAccountConfigs;
        private Dictionary<AlertConfigObject, DateTime> mLastTimes = new Dictionary<AlertConfigObject, DateTime>();
        private Dictionary<AlertConfigObject, int> mCounts = new Dictionary<AlertConfigObject, int>();
        private object mSync = new object();

        public delegate void AlertResult(AlertResultObject result);
        public AlertResult OnAlertResult;

        private AlertManage()
        {
        }

        public static AlertManage Instance()
        {
            return mInstance;
        }

        /// <summary>
        /// Keeps its own list, so the caller's list may change afterwards.
        /// </summary>
        public void SetPriceConfig(List<AlertPriceConfigObject> configs)
        {
            lock (mSync)
            {
                mPriceConfigs = configs == null ? null : new List<AlertPriceConfigObject>(configs);
            }
        }

        public void SetAccountConfig(List<AlertAccountConfigObject> configs)
        {
            lock (mSync)
            {
                mAccountConfigs = configs == null ? null : new List<AlertAccountConfigObject>(configs);
            }
        }

        public List<AlertPriceConfigObject> GetPriceConfigList()
        {
            return mPriceConfigs;
        }

        public List<AlertAccountConfigObject> GetAccountConfigList()
        {
            return mAccountConfigs;
        }

        public void RemovePriceConfig(int seqId)
        {
            lock (mSync)
            {
                if (mPriceConfigs != null)
                {
                    mPriceConfigs.RemoveAll(c => c.SeqId == seqId && Forget(c));
                }
            }
        }

        public void RemoveAccountConfig(int seqId)
        {
            lock (mSync)
            {
                if (mAccountConfigs != null)
                {
                    mAccountConfigs.RemoveAll(c => c.SeqId == seqId && Forget(c));
                }
            }
        }

        /// <summary>
        /// BuySell 1 watches the Buy quote, 2 the Sell quote; a quote of 0 is one the update does
        /// not carry.
        /// </summary>
        public void AddPrice(SubPriceResultObject price)
        {
            List<AlertResultObject> results = new List<AlertResultObject>();
            lock (mSync)
            {
                if (mPriceConfigs != null)
                {
                    foreach (AlertPriceConfigObject c in mPriceConfigs)
                    {
                        float value = c.BuySell == 1 ? price.Buy : price.Sell;
                        if (c.Symbol == price.StockSymbol && value > 0 && Fire(c, value))
                        {
                            results.Add(new AlertResultObject() { Type = AlertResultObject.AlertType.Price, UpdateTime = DateTime.Now, Value = value, PriceConfig = c });
                        }
                    }
                }
            }
            Raise(results);
        }

        /// <summary>
        /// Type 1 compares the risk ratio in percent (a fraction times 100; not while no margin is
        /// held), 2 the net equity, 3 the floating P/L. Null is ignored.
        /// </summary>
        public void AddAccountCaptial(AccountCaptialResultObject account)
        {
            List<AlertResultObject> results = new List<AlertResultObject>();
            lock (mSync)
            {
                if (account != null && mAccountConfigs != null)
                {
                    foreach (AlertAccountConfigObject c in mAccountConfigs)
                    {
                        float value = c.Type == 1 ? account.RiskRatio * 100 : c.Type == 2 ? account.NetEquity : account.UnRealPL;
                        bool valid = c.Type != 1 || account.MntMargin + account.FrozenMargin != 0;
                        if (valid && Fire(c, value))
                        {
                            results.Add(new AlertResultObject() { Type = AlertResultObject.AlertType.Account, UpdateTime = DateTime.Now, Value = value, AccountConfig = c });
                        }
                    }
                }
            }
            Raise(results);
        }

        /// <summary>
        /// A window whose end is before its start runs over midnight.
        /// </summary>
        private bool Fire(AlertConfigObject config, float value)
        {
            DateTime now = DateTime.Now;
            TimeSpan t = now.TimeOfDay, start = config.StartTime.TimeOfDay, end = config.EndTime.TimeOfDay;
            bool inside = start <= end ? t >= start && t <= end : t >= start || t <= end;
            bool met = (config.Condition1 == 1 && value >= config.Value1) || (config.Condition2 == 1 && value <= config.Value2);
            int count;
            DateTime last;
            mCounts.TryGetValue(config, out count);
            if (!inside || !met || count >= config.FrequencyTimes || (mLastTimes.TryGetValue(config, out last) && (now - last).TotalSeconds < config.FrequencySecond))
            {
                return false;
            }
            mCounts[config] = count + 1;
            mLastTimes[config] = now;
            return true;
        }

        private bool Forget(AlertConfigObject config)
        {
            mCounts.Remove(config);
            mLastTimes.Remove(config);
            return true;
        }

        /// <summary>
        /// Raised outside the lock, since the handler may wait on the UI thread.
        /// </summary>
        private void Raise(List<AlertResultObject> results)
        {
            AlertResult handler = OnAlertResult;
            if (handler == null)
            {
                return;
            }
            foreach (AlertResultObject r in results)
            {
                handler(r);
            }
        }
    }
}
