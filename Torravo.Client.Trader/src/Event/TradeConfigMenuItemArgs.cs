using System;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Event
{
    /// <summary>
    /// The filter template a menu item stands for.
    /// </summary>
    public class TradeConfigMenuItemArgs : EventArgs
    {
        public TradeConfigMenuItemArgs(FilterTempleteObject model)
        {
            Model = model;
        }

        public FilterTempleteObject Model { get; private set; }
    }
}
