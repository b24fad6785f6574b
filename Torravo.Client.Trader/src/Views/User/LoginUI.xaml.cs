using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.User
{
    /// <summary>
    /// Logs in to the chosen station's SSM server, then to its DDS server, and hands the session
    /// over to the main window.
    /// </summary>
    public partial class LoginUI : Window
    {
        private NetworkConfig station;
        private LoginObject login;

        public LoginUI()
        {
            InitializeComponent();
            AppConfigObject config = AppInfo.Instance().AppConfig;
            cbServer.ItemsSource = config.ServerList;
            cbServer.SelectedItem = config.ServerList.Find(n => n.URL == config.LastUrl) ?? config.ServerList.FirstOrDefault();
            txtUsername.Text = config.Username;
        }

        /// <summary>
        /// A click while a login is still connecting is ignored by SSMService; a failed connect
        /// leaves it free for the next click.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            station = cbServer.SelectedItem as NetworkConfig;
            if (station == null || txtUsername.Text.Trim().Length == 0 || txtPassword.Password.Length == 0)
            {
                labMessage.Text = "请选择服务站并输入账号和密码";
                return;
            }
            login = new LoginObject { Username = txtUsername.Text.Trim(), Password = txtPassword.Password };
            labMessage.Text = "正在登录……";
            SSMService ssm = SSMService.Instance();
            ssm.OnLoginResult = OnLoginResult;
            ssm.OnErrorResult = OnErrorResult;
            ssm.Login(NetworkConfig.GetHost(station.URL), NetworkConfig.GetPort(station.URL), login.Username, login.Password, GetLocalIP());
        }

        private static string GetLocalIP()
        {
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? IPAddress.Loopback.ToString() : address.ToString();
        }

        /// <summary>
        /// The session reply, on the connector thread.
        /// </summary>
        private void OnLoginResult(LoginResultObject result)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                AppInfo info = AppInfo.Instance();
                info.Login = login;
                info.LoginResult = result;
                info.CurNetwork = station;
                info.EOMS = station.GetEOMS();
                info.AppConfig.LastUrl = station.URL;
                info.AppConfig.Username = login.Username;
                info.AppConfig.Save();
                OpenHome();
            }));
        }

        /// <summary>
        /// The error reply, on the connector thread: the connection is dropped so that the next
        /// click logs in anew.
        /// </summary>
        private void OnErrorResult(ErrorResultObject error)
        {
            SSMService.Instance().Disconnect();
            string text = ITSErrorHelper.GetMessage(error.ErrorCode) ?? "登录失败，错误码：" + error.ErrorCode;
            Dispatcher.Invoke(new Action(() => labMessage.Text = text));
        }

        /// <summary>
        /// Hands the logged-in session to the main window. The window is created before the DDS
        /// login, so its lost-connection handler is set when DDS connects or fails.
        /// </summary>
        private void OpenHome()
        {
            labMessage.Text = "登录成功";
            Home.HomeUI home = new Home.HomeUI();
            DDSService.Instance().Login(AppInfo.Instance().EOMS.DDSIP, AppInfo.Instance().EOMS.DDSPort, AppInfo.Instance().LoginResult);
            home.Show();
            Close();
        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Environment.Exit(0);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
