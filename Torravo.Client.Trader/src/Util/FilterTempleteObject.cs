/*
 * An entrust filter template that the config keeps by Name; SerializationManager stores a Clone of
 * it, so the panel's own object can change without changing the saved one.
 */
using System;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 委托筛选模板，保存在 config.xml
    /// </summary>
    public class FilterTempleteObject
    {
        public string Name { get; set; }
        public string EntrustFilterName { get; set; }
        /// <summary>
        /// 勾选的委托状态
        /// </summary>
        public string CheckBoxItem { get; set; }
        public DateTime? EndEntrustStart_Date { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        public FilterTempleteObject Clone()
        {
            // A shallow copy is enough: every field is a string or a nullable DateTime, so no
            // state is shared.
            return (FilterTempleteObject)MemberwiseClone();
        }
    }
}
