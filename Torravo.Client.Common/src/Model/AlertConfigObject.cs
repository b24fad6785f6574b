using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// What price and account alert rules share. Condition1 = 1 enables "≥ Value1", Condition2 = 1
    /// enables "≤ Value2"; only the time of day of StartTime and EndTime counts.
    /// </summary>
    public class AlertConfigObject
    {
        public int SeqId { get; set; }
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
