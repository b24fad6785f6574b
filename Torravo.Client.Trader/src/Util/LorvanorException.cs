using System.Reflection;
using System.Windows;
using log4net;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 提示框
    /// </summary>
    public static class LorvanorException
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shows the message under the caption; without a message the caption itself is shown.
        /// </summary>
        public static MessageBoxResult ShowMessageBox(string caption, MessageBoxButton button, MessageBoxImage icon, string message = null)
        {
            return MessageBox.Show(message ?? caption, caption, button, icon);
        }

        /// <summary>
        /// Logs a failure and tells the user.
        /// </summary>
        public static void Assert(string message)
        {
            log.Warn(message);
            MessageBox.Show(message, Str.Remind, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
