using System;
using System.Windows;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.User
{
    /// <summary>
    /// Changes the login or the cash password through the SSM server and shows its reply. The
    /// SSM error handler is borrowed while the window is open.
    /// </summary>
    public partial class ChgPasswordUI : Window
    {
        private readonly SSMService.ErrorResult previousErrorHandler;

        public ChgPasswordUI()
        {
            InitializeComponent();
            SSMService ssm = SSMService.Instance();
            previousErrorHandler = ssm.OnErrorResult;
            ssm.OnChangePasswordResult = OnChangePasswordResult;
            ssm.OnErrorResult = e => ShowMessage(ITSErrorHelper.GetMessage(e.ErrorCode) ?? "修改失败，错误码：" + e.ErrorCode);
            Closed += (s, e) => { ssm.OnChangePasswordResult = null; ssm.OnErrorResult = previousErrorHandler; };
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (txtOld.Password.Length == 0 || txtNew.Password.Length == 0)
            {
                labMessage.Text = "请输入原密码和新密码";
                return;
            }
            if (txtNew.Password != txtConfirm.Password)
            {
                labMessage.Text = "两次输入的新密码不一致";
                return;
            }
            string user = AppInfo.Instance().Login.Username;
            if (rbCash.IsChecked == true)
                SSMService.Instance().ChangeCashPassword(user, txtOld.Password, txtNew.Password);
            else
                SSMService.Instance().ChangePassword(user, txtOld.Password, txtNew.Password);
            labMessage.Text = "正在提交……";
        }

        /// <summary>
        /// The reply, on the connector thread. A new login password is also the one later orders carry.
        /// </summary>
        private void OnChangePasswordResult(ChangePasswordResultObject result)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (rbLogin.IsChecked == true)
                    AppInfo.Instance().Login.Password = result.NewPassword;
                labMessage.Text = "密码修改成功";
            }));
        }

        private void ShowMessage(string text)
        {
            Dispatcher.Invoke(new Action(() => labMessage.Text = text));
        }
    }
}
