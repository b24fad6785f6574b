/*
 * Risk disclosure window. It shows the page at the configured RiskURL. Accepting records
 * IsReadRisk in the config, saves it, and opens the login window. Cancelling or closing ends the
 * whole process.
 */
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.User;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// RiskUI.xaml 的交互逻辑
    /// </summary>
    public partial class RiskUI : Window
    {
        #region 构造函数
        public RiskUI()
        {
            InitializeComponent();
            // With no URL configured, navigation is skipped and the browser stays blank.
            if (!string.IsNullOrEmpty(AppInfo.Instance().AppConfig.RiskURL))
                webContent.Navigate(AppInfo.Instance().AppConfig.RiskURL);
        }

        #endregion

        #region 事件方法
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            // The flag is saved to the config before the login window is created.
            AppInfo.Instance().AppConfig.IsReadRisk = true;
            AppInfo.Instance().AppConfig.Save();
            LoginUI login = new LoginUI();
            login.Show();
            Close();
        }

        /// <summary>
        /// 退出风险声明界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the entire process with exit code 0, not just this window.
            System.Environment.Exit(0);
        }


        /// <summary>
        /// 关闭按钮捕获鼠标左键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Environment.Exit(0);
        }


        /// <summary>
        /// 窗口捕获鼠标左键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // MouseDown fires for every button, and DragMove throws unless the left button is
            // held.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        #endregion
    }
}
