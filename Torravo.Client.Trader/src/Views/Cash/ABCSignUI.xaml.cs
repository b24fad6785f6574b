/*
 * A window that hosts a web browser showing the bank's client sign-up page for the logged-in user,
 * with a button that closes it. Navigation starts when the close button element finishes loading.
 */
using System.Windows;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Cash
{
    /// <summary>
    /// ABCSignUI.xaml 的交互逻辑
    /// </summary>
    public partial class ABCSignUI : Window
    {
        public ABCSignUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 事件：关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// 事件：页面加载时执行以下方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The login username is appended to the query as AcctID without URL encoding.
                // IsMember is always false.
                webBrowser.Navigate("https://bank.example:28080/ABCBankUI/Client/ClientSign.aspx?AcctID=" + Util.AppInfo.Instance().Login.Username + "&IsMember=false");
            }
            catch
            {
                // Any exception from Navigate is reported in a message box, and the window stays
                // open with no page loaded.
                MessageBox.Show("进入农行签约时出错","农行出入金");
            }
        }
    }
}
