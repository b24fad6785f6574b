/*
 * Opens the termination URL in a BankPageUI, with the logged-in account appended.
 */
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Cash
{
    /// <summary>
    /// 农行解约页面
    /// </summary>
    public class ABCUnsignUI : BankPageUI
    {
        public ABCUnsignUI() : base("农行解约", ConstsTrader.CASH_ABCUnSignURL)
        {
        }
    }
}
