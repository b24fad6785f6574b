using System;
using System.Windows;
using System.Windows.Media.Animation;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// Alert popup at the bottom right: it fades out and then closes itself.
    /// </summary>
    public partial class CustomPopUp : Window
    {
        private static readonly TimeSpan ShowTime = TimeSpan.FromSeconds(5);

        public CustomPopUp(string msg, AlertResultVO alert)
        {
            InitializeComponent();
            txtTitle.Text = alert.Type;
            txtMessage.Text = msg;
            ToastHelper.PlaceAtCorner(this);
        }

        /// <summary>
        /// The fade takes the last two seconds of the showing time.
        /// </summary>
        public void StartFadeOut()
        {
            BeginAnimation(OpacityProperty, new DoubleAnimation(1, 0, TimeSpan.FromSeconds(2)) { BeginTime = ShowTime - TimeSpan.FromSeconds(2) });
        }

        public void StartWindowTimer()
        {
            ToastHelper.CloseAfter(this, ShowTime);
        }
    }
}
