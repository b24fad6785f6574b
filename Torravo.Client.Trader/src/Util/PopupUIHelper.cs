using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Shows queued one-line notices on a label, one per tick; any thread may add a notice.
    /// </summary>
    public class PopupUIHelper
    {
        private static readonly PopupUIHelper instance = new PopupUIHelper();
        private readonly Queue<string> messages = new Queue<string>();
        private Label label;
        private DispatcherTimer timer;

        public static PopupUIHelper Instance()
        {
            return instance;
        }

        /// <summary>
        /// Called on the label's thread; the timer runs on the label's dispatcher.
        /// </summary>
        public void SetLabel(Label label)
        {
            this.label = label;
            timer = new DispatcherTimer(TimeSpan.FromSeconds(3), DispatcherPriority.Normal, Timer_Tick, label.Dispatcher);
            timer.Stop();
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            if (timer != null)
                timer.Stop();
        }

        public void AddMessage(string message)
        {
            lock (messages)
                messages.Enqueue(message);
        }

        /// <summary>
        /// Shows the next notice, or clears the label when none is waiting.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            string message = null;
            lock (messages)
            {
                if (messages.Count > 0)
                    message = messages.Dequeue();
            }
            label.Content = message;
        }
    }
}
