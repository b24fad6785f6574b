using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// An account alert rule, kept in config.xml. Type 1 watches the risk ratio in percent, 2 the
    /// net equity, 3 the total P/L; conditions and window as in AlertPriceConfigObject.
    /// </summary>
    public class AlertAccountConfigObject
    {
        public int SeqId { get; set; }
        public int Type { get; set; }
        public int Condition1 { get; set; }
        public float Value1 { get; set; }
        public int Condition2 { get; set; }
        public float Value2 { get; set; }
        public int AlertPop { get; set; }
        public int AlertSound { get; set; }
        public int FrequencySecond { get; set; }
        public int FrequencyTimes { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Memo { get; set; }
    }
}
