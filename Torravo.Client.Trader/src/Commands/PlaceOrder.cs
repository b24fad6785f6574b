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

        /// <summary>
        /// A market order at the current quote of its side: the Buy price for a buy, the Sell
        /// price for a sell.
        /// </summary>
        public static PlaceOrder AtMarket(SubPriceResultObject price, EBuySell buySell, EOpenClose openClose, int qty)
        {
            return new PlaceOrder
            {
                StockSymbol = price.StockSymbol,
                BuySell = buySell,
                OpenClose = openClose,
                DealType = EDealType.MarketOrder,
                Qty = qty,
                Price = buySell == EBuySell.Buy ? price.Buy : price.Sell,
                CloseTradeId = string.Empty
            };
        }
    }
}
