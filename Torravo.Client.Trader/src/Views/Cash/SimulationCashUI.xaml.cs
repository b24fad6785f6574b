using System.Windows;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Cash
{
    /// <summary>
    /// Simulated deposit and withdrawal: a limit order of one lot on "CNY" priced at the amount and
    /// signed with the cash password, a sell being a deposit and a buy a withdrawal. The result
    /// comes back as an order report.
    /// </summary>
    public partial class SimulationCashUI : Window
    {
        public SimulationCashUI()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            float amount;
            if (!float.TryParse(txtAmount.Text, out amount) || amount <= 0)
            {
                labMessage.Text = "请输入正确的金额";
                return;
            }
            AppInfo info = AppInfo.Instance();
            OrderBooks.Instance().PlaceLimitOpenOrder(info.Login.Username, txtCashPassword.Password, info.LoginResult.SessionKey, info.CounterParty,
                "CNY", 1, amount, rbIn.IsChecked == true ? EBuySell.Sell : EBuySell.Buy);
            Close();
        }
    }
}
