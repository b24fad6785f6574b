/*
 * Checks whether the client needs an update and acts on the answer. A background STA thread reads
 * the update configuration, then hands each outcome to the UI thread through Dispatcher.Invoke.
 * The outcome is one of three: an update prompt with buttons, an error message in the label, or
 * closing the window. _updateConfig is written by that thread and read later on the UI thread, by
 * IsNewVersion and the update button. Accepting the update launches Updater.exe with the server
 * address, shuts down the services and ends the process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using System.Reflection;
using Torravo.Client.Common.Service;
using Torravo.Client.Trader.Util;
using System.Threading;
using System.Diagnostics;

namespace Torravo.Client.Trader.Views.Update
{
    /// <summary>
    /// VersionCheckUI.xaml 的交互逻辑
    /// </summary>
    public partial class VersionCheckUI : Window
    {
        /// <summary>
        /// 日志记录
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 当有最新版本的时提示内容
        /// </summary>
        private string NewVersionTip = "当前已有新版本，为方便您的正常使用，请更新至最新版！";

        /// <summary>
        /// 没有最新版本时的提示内容
        /// </summary>
        private string NotNewVersionTip = "当前已是最新版本，不需要更新！";

        /// <summary>
        /// 更新配置对象
        /// </summary>
        private UpdateConfigObject _updateConfig = null;

        /// <summary>
        /// Only compared with "Login". When opened from the login screen, failures close the window
        /// silently instead of showing an error.
        /// </summary>
        private string _parentPage = string.Empty;
        /// <summary>
        /// When true, the window stays open showing the "already latest" message rather than
        /// closing at once.
        /// </summary>
        private bool _keepOpenIfCurrent = false;


        /// <summary>
        /// 构造函数
        /// </summary>
        public VersionCheckUI()
        {
            InitializeComponent();
            // Leaves _parentPage empty and _keepOpenIfCurrent false. A failure therefore shows an
            // error in the label, and a client that is already current closes the window.
            this.Topmost = true;
        }

        public VersionCheckUI(string parentPage, bool keepOpenIfCurrent)
        {
            InitializeComponent();
            this._parentPage = parentPage;
            this._keepOpenIfCurrent = keepOpenIfCurrent;
            this.Topmost = true;
        }

        /// <summary>
        /// 事件：页面加载时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reading the update config runs on a separate thread, so the UI thread is not blocked
            // while it runs.
            Thread thread = new Thread(delegate()
            {
                // The path is only tested for emptiness here. It is not passed to Read.
                String netWorkPath = AppInfo.Instance().CurNetwork.UpdateURL;

                if (string.IsNullOrEmpty(netWorkPath))
                {
                    if (_parentPage == "Login")
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            this.Close();
                        }));
                    else
                        this.labMessage.Dispatcher.Invoke(new Action(delegate
                        {
                            this.labMessage.Text = "网络配置文件路径不能为空！";
                        }));
                    return;
                }
                else
                {
                    try
                    {
                        // A null result and a thrown exception are handled separately. Null closes
                        // the window or shows an error depending on the parent page, while an
                        // exception always closes the window.
                        _updateConfig = new UpdateConfigObject().Read();
                        if (_updateConfig == null)
                        {
                            if (_parentPage == "Login")
                            {
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    this.Close();
                                }));
                            }
                            else
                            {
                                this.labMessage.Dispatcher.Invoke(new Action(delegate
                                {
                                    this.labMessage.Text = "更新文件信息读取错误！";
                                }));
                            }
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is logged. The window closes whatever
                        // _parentPage holds.
                        log.Error("read updateconfig :" + ex.Message);
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            this.Close();
                        }));
                        return;
                    }

                    // Labels and buttons belong to the UI thread, so the version comparison and
                    // all control updates run inside Dispatcher.Invoke.
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        if (IsNewVersion())
                        {
                            this.labMessage.Text = NewVersionTip;
                            this.btnUpdate.Visibility = Visibility.Visible;
                            this.btnCancel.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.labMessage.Text = NotNewVersionTip;
                            // When no update is needed, the window stays open showing the message
                            // only if the caller passed true for keepOpenIfCurrent; otherwise it closes at
                            // once.
                            if (!_keepOpenIfCurrent)
                            {
                                Close();
                            }
                        }
                    }));
                }
            });
            // STA is the apartment state WPF requires. IsBackground stops this thread from keeping
            // the process alive if the application exits first.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 事件：判断是否有最新版本
        /// </summary>
        /// <returns></returns>
        private bool IsNewVersion()
        {
            if (_updateConfig == null) return false;

            // The current client version is ConstsTrader.Version; an identical string means no
            // update and skips the numeric compare.
            if (ConstsTrader.Version == _updateConfig.SoftVersion) return false;
            // The first three dot-separated parts are compared as integers, in order, so both
            // version strings need at least three numeric parts. For example, current "1.2.9"
            // against server "1.2.10" gives 10 > 9, which is true.
            string[] currentVersion = ConstsTrader.Version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            string[] newVersion = _updateConfig.SoftVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if (Convert.ToInt32(newVersion[0]) > Convert.ToInt32(currentVersion[0])) return true;
            else if (Convert.ToInt32(newVersion[0]) < Convert.ToInt32(currentVersion[0])) return false;

            if (Convert.ToInt32(newVersion[1]) > Convert.ToInt32(currentVersion[1])) return true;
            else if (Convert.ToInt32(newVersion[1]) < Convert.ToInt32(currentVersion[1])) return false;

            // When all three parts are equal, for example when the versions differ only in a
            // fourth part, the result is false.
            if (Convert.ToInt32(newVersion[2]) > Convert.ToInt32(currentVersion[2])) return true;
            else return false;
        }

        /// <summary>
        /// 事件：移动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is valid only while the left button is held, so it is called only in
                // that case.
                this.DragMove();
            }
        }

        /// <summary>
        /// 事件：关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 事件：是否下载最新客户端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The server address from the update config is passed as Updater.exe's command-line
            // argument. The file name is resolved the way Process.Start resolves a bare name.
            System.Diagnostics.Process.Start("Updater.exe", _updateConfig.SoftServer);
            ExitApplication(); 
        }

        private void ExitApplication()
        {
            // The heartbeat is stopped, the session is logged out and the connections are closed
            // before Environment.Exit(0) ends the whole process, including every other open
            // window.
            ITSService.Instance().StopHeartbeat();
            SSMService.Instance().Logout(AppInfo.Instance().LoginResult.Session);
            DDSService.Instance().Disconnect();
            ITSService.Instance().Disconnect();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// 事件：取消更新，关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
