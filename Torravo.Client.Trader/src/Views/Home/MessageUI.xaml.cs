using System;
using System.Windows;
using System.Windows.Input;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// One queued notice of MessageHelper, shown at the bottom right for a few seconds. Closing
    /// marks its queue entry ended, so MessageHelper moves on to the next.
    /// </summary>
    public partial class MessageUI : Window
    {
        private readonly Msg msg;

        private MessageUI(Msg message)
        {
            InitializeComponent();
            msg = message;
            txtTitle.Text = message.TMsg;
            txtBody.Text = message.BMsg;
            Closed += (s, e) => AppInfo.Instance().WindowTypes[msg.ZIndex].IShowEnd = true;
        }

        public static MessageUI Instance(Msg message)
        {
            return new MessageUI(message);
        }

        public void PopPrompts()
        {
            ToastHelper.PlaceAtCorner(this);
            Show();
            ToastHelper.CloseAfter(this, TimeSpan.FromSeconds(5));
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
