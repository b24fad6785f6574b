using System.Windows;
using System.Windows.Forms;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Runs a delegate on the thread that owns a window.
    /// </summary>
    public static class W32Handle
    {
        public static void Invoke(Window window, MethodInvoker method)
        {
            window.Dispatcher.Invoke(method);
        }
    }
}
