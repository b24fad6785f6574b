/*
 * Puts a notice window at the bottom-right of the work area and closes it after a delay;
 * CustomPopUp and MessageUI use both methods.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Placing and timing of the small notice windows.
    /// </summary>
    public static class ToastHelper
    {
        public static void PlaceAtCorner(Window window)
        {
            // This reads Width and Height, so both must be set to numbers first. The WPF default
            // of NaN would give a NaN position.
            window.Left = SystemParameters.WorkArea.Right - window.Width;
            window.Top = SystemParameters.WorkArea.Bottom - window.Height;
        }

        public static void CloseAfter(Window window, TimeSpan delay)
        {
            // The timer belongs to the calling thread's dispatcher, so call this on the window's
            // thread.
            DispatcherTimer timer = new DispatcherTimer { Interval = delay };
            // Stopping the timer first makes it fire only once.
            timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
            timer.Start();
        }
    }
}
