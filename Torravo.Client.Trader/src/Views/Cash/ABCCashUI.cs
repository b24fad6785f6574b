/*
 * Bank pages are windows that hold a WebBrowser and, once loaded, open a URL for the logged-in
 * account; ABCCashUI opens the deposit and withdrawal URL.
 */
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Cash
{
    /// <summary>
    /// 农行出入金页面
    /// </summary>
    public class ABCCashUI : BankPageUI
    {
        public ABCCashUI() : base("农行出入金", ConstsTrader.CASH_ABCCashInOutURL)
        {
        }
    }

    /// <summary>
    /// A bank page for the logged-in account, as ABCSignUI opens the signing page.
    /// </summary>
    public class BankPageUI : Window
    {
        public BankPageUI(string title, string url)
        {
            Title = title;
            Width = 800;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WebBrowser webBrowser = new WebBrowser();
            Content = webBrowser;
            // Navigation waits until the window has loaded. Any exception it throws is turned into
            // a message box.
            Loaded += delegate
            {
                try
                {
                    // For user "u1" this gives url + "?AcctID=u1&IsMember=false". A null Login
                    // also ends in the catch below.
                    webBrowser.Navigate(url + "?AcctID=" + AppInfo.Instance().Login.Username + "&IsMember=false");
                }
                catch
                {
                    MessageBox.Show("进入" + title + "页面时出错", title);
                }
            };
        }
    }
}
