using System.Windows;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// Asks the user to confirm an order before it is sent; true only for OK.
    /// </summary>
    public partial class ConfirmOrder : Window
    {
        public ConfirmOrder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The product name, which is free text and so cannot be the element's Name.
        /// </summary>
        public new string Name { get; set; }
        public string Count { get; set; }
        public string Price { get; set; }
        public string BuyOrSell { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtOrder.Text = "产品：" + Name + "\n方向：" + BuyOrSell + "\n数量：" + Count + "\n价格：" + Price + "\n\n确认下单吗？";
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
