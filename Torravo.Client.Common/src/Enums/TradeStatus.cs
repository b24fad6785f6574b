namespace Common.Enums
{
    /// <summary>
    /// The market state of a product. The number goes on the wire.
    /// </summary>
    public enum TradeStatus
    {
        Closed = 0,
        Trade = 1
    }
}
