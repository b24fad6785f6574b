using System;
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Common.UI
{
    /// <summary>
    /// Order status tips: a small window at the bottom right that closes itself after a few
    /// seconds. Called on the UI thread.
    /// </summary>
    public static class LayerConfirmCancel
    {
        public static void ShowMessage(string text)
        {
            Window window = new Window
            {
                Width = 260,
                Height = 90,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Content = new TextBlock { Text = text, Margin = new Thickness(10), TextWrapping = TextWrapping.Wrap }
            };
            window.SetResourceReference(Control.BackgroundProperty, "PanelBackground");
            window.SetResourceReference(Control.ForegroundProperty, "SkinForeground");
            ToastHelper.PlaceAtCorner(window);
            window.Show();
            ToastHelper.CloseAfter(window, TimeSpan.FromSeconds(3));
        }
    }
}
