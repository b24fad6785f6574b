namespace Torravo.Client.Common.Base
{
    public enum ConnectorEvent
    {
        Connecting,
        Connected,
        Failed,
        Data,
        Disconnected,
        Error
    }

    /// <summary>
    /// What a Connector reports: the event and, for Data, the one line received.
    /// </summary>
    public class ConnectorData
    {
        public ConnectorEvent Event { get; set; }

        public string Message { get; set; }
    }
}
