using System.Collections.Generic;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Commands
{
    /// <summary>
    /// 下单命令: an open order (market, limit with optional stops, or trace) or a close order
    /// (market or stop-gain/stop-loss). CancelIds are the pending orders a chase order replaces.
    /// </summary>
    public class PlaceOrder
    {
        public string StockSymbol { get; set; }
        public EBuySell BuySell { get; set; }
        public EOpenClose OpenClose { get; set; }
        public EDealType DealType { get; set; }
        public int Qty { get; set; }
        /// <summary>
        /// Market price, limit price or trace trigger price.
        /// </summary>
        public float Price { get; set; }
        public float StopGainPrice { get; set; }
        public float StopLossPrice { get; set; }
        public float MaxDeltaPrice { get; set; }
        public string CloseTradeId { get; set; }
        public List<string> CancelIds { get; set; }
    }
}
