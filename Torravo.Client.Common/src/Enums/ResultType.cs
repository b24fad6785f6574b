namespace Common.Enums
{
    /// <summary>
    /// The outcome of a request sent to the trading server.
    /// </summary>
    public enum ResultType
    {
        Success,
        PlacePending,
        Failed
    }
}
