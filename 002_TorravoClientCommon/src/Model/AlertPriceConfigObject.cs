using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// A price alert rule, kept in config.xml. BuySell 1 watches the Buy quote, 2 the Sell quote;
    /// Condition1 = 1 enables "≥ Value1", Condition2 = 1 enables "≤ Value2". Only the time of day
    /// of StartTime and EndTime counts.
    /// </summary>
    public class AlertPriceConfigObject
    {
        public int SeqId { get; set; }
        public string Symbol { get; set; }
        public int BuySell { get; set; }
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
