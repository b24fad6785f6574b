namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// An account alert rule, kept in config.xml. Type 1 watches the risk ratio in percent, 2 the
    /// net equity, 3 the total P/L.
    /// </summary>
    public class AlertAccountConfigObject : AlertConfigObject
    {
        public int Type { get; set; }
    }
}
