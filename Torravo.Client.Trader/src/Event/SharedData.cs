using System;

namespace Torravo.Client.Trader.Event
{
    /// <summary>
    /// Events shared between windows.
    /// </summary>
    public class SharedData
    {
        private static readonly SharedData instance = new SharedData();

        public static SharedData Instance()
        {
            return instance;
        }

        /// <summary>
        /// Raised when the saved filter templates change.
        /// </summary>
        public event EventHandler<TradeConfigMenuItemArgs> QueryFilterTemplete;

        public void QueryFilterTempleteEvent(object sender, TradeConfigMenuItemArgs args)
        {
            var handler = QueryFilterTemplete;
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
