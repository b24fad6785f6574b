using System.Windows;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Cash
{
    /// <summary>
    /// Simulated deposit and withdrawal: an order on "CNY" for the amount, a sell being a deposit
    /// and a buy a withdrawal. The result comes back as an order report.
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
            OrderBooks.Instance().PlaceMarketOrder(info.Login.Username, info.Login.Password, info.LoginResult.SessionKey, info.CounterParty,
                "CNY", amount, 1, rbIn.IsChecked == true ? EBuySell.Sell : EBuySell.Buy, EOpenClose.Open, "");
            Close();
        }
    }
}
