namespace Torravo.Client.Common.Model
{
    // The numbers go on the wire. Extra names are other spellings of the same value.

    public enum EBuySell
    {
        Buy = 1,
        Sell = 2,
        BUY = Buy,
        SELL = Sell,
        SALE = Sell
    }

    public enum EOpenClose
    {
        Open = 1,
        Close = 2,
        OPEN = Open,
        CLOSE = Close
    }

    /// <summary>
    /// The kind of an order, from its SubmitType and CombinedTypeBit.
    /// </summary>
    public enum EDealType
    {
        MarketOrder = 1,
        LimitOrder = 2,
        StopGainOrder = 3,
        StopLossOrder = 4,
        StopGainLossOrder = 5,
        TraceOrder = 6,

        MarketDeal = MarketOrder,
        Auto = MarketOrder,
        LimitedDeal = LimitOrder,
        Limit = LimitOrder,
        OpenPosition = LimitOrder,
        StopGain = StopGainOrder,
        ForceStopWin = StopGainOrder,
        CloseStopGain = StopGainOrder,
        StopLoss = StopLossOrder,
        ForceStopLoss = StopLossOrder,
        CloseStopLoss = StopLossOrder,
        StopBoth = StopGainLossOrder,
        StopWin = StopGainLossOrder,
        StopPosition = StopGainLossOrder,
        StopTransfer = TraceOrder,
        CloseLossPositionOrder = TraceOrder
    }

    public enum EOrderStatus
    {
        UnCompleted = 0,
        Completed = 1,
        Canceled = 2,
        Reject = 3,
        /// <summary>
        /// A position carried over from an earlier trading day.
        /// </summary>
        eOrderStatus_Accepted = 4,

        Pending = UnCompleted,
        CONNFIRM = UnCompleted,
        Complete = Completed,
        SUCCESS = Completed,
        Cancel = Canceled,
        CANCELED = Canceled
    }

    /// <summary>
    /// The direction of a trace order: a buy follows the price up, a sell down.
    /// </summary>
    public enum EUpDown
    {
        Up = 1,
        Down = 2
    }
}
