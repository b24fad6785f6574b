using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One alert that fired: the rule that was met and the live value that met it.
    /// </summary>
    public class AlertResultObject
    {
        public enum AlertType
        {
            Price,
            Account
        }

        public AlertType Type { get; set; }
        public DateTime UpdateTime { get; set; }
        public float Value { get; set; }
        public AlertPriceConfigObject PriceConfig { get; set; }
        public AlertAccountConfigObject AccountConfig { get; set; }
        public string Condition { get; set; }

        public AlertResultObject()
        {
        }

        /// <summary>
        /// Rebuilds an alert from its shown row ("行情预警"/"风险预警", time "HH:mm:ss") for
        /// sending by mail or WeChat; the row number, timer and rule id are not kept.
        /// </summary>
        public AlertResultObject(int seqId, string type, string updateTime, float value, object timer, string condition, object ruleId)
        {
            Type = type == "风险预警" ? AlertType.Account : AlertType.Price;
            UpdateTime = DateTime.Parse(updateTime);
            Value = value;
            Condition = condition;
        }
    }
}
