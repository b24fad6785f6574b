/*
 * Queues title/body messages and shows them one at a time as popups, paced by a 600 ms
 * DispatcherTimer. AddMessage appends a Msg and a matching WindowType state record, publishes the
 * state list through AppInfo and starts the timer if it is stopped. Each tick looks at the entry
 * at position count: an unshown entry is popped through MessageUI and marked shown, and a shown
 * entry only advances count once outside code marks it ended. When count passes the last entry the
 * timer stops until the next AddMessage. The single instance comes from Instance(), which creates
 * it lazily without locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Torravo.Client.Trader.Util
{
    public class MessageHelper
    {

        /// <summary>
        /// Messages in arrival order; a message's position here equals its WindowType.Index and the
        /// position that count walks through.
        /// </summary>
        private List<Msg> list;

        DispatcherTimer timer = null;
        Msg next;
        Msg msg;
        //比较数量
        List<WindowType> windowTypes = new List<WindowType>();
        /// <summary>
        /// Re-read from AppInfo on every tick, so flags set by outside code on the published list
        /// are seen here.
        /// </summary>
        List<WindowType> sharedWindowTypes = null;

        /// <summary>
        /// Next Index to hand out; it grows by one per AddMessage and is never reset.
        /// </summary>
        int indexNumber = 0;

        /// <summary>
        /// Position of the message now being handled; it moves forward only after that entry is
        /// marked both shown and ended, so at most one popup is opened per queue position.
        /// </summary>
        int count = 0;

        bool timerStopped = true;

        public MessageHelper()
        {
            list = new List<Msg>();
        }


        private static MessageHelper messageHelper;

        /// <summary>
        /// Creates the shared instance on first call and returns the same one afterwards.
        /// </summary>
        public static MessageHelper Instance()
        {
            if (messageHelper == null)
            {
                messageHelper = new MessageHelper();
            }
            return messageHelper;
        }

        /// <summary>
        /// Each message gets a matching WindowType at the same index, so list and windowTypes must
        /// stay the same length. This shared list is also published through AppInfo, so outside
        /// code can mark entries as shown or ended.
        /// </summary>
        public void AddMessage(string title, string body)
        {
            msg = new Msg();
            msg.TMsg = title;
            msg.BMsg = body;
            list.Add(msg);
            windowTypes.Add(new WindowType()
            {
                Index = indexNumber,
                IShow = false,
                IShowEnd = false
            });
            indexNumber++;
            AppInfo.Instance().WindowTypes = windowTypes;
            // A single 600 ms timer is created once and reused. timerStopped records whether it is
            // stopped, so adding messages while it runs does not restart it.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(600);
                timer.Tick += new EventHandler(Timer_Tick);
            }
            if (timerStopped)
            {
                timer.Start();
                timerStopped = false;
            }

        }

        /// <summary>
        /// Example with two queued messages: tick 1 pops message 0 and sets its IShow; later ticks
        /// do nothing until outside code sets IShowEnd on entry 0, then count becomes 1; the next
        /// tick pops message 1; once it is also ended count is 2 and the following tick stops the
        /// timer.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            sharedWindowTypes = AppInfo.Instance().WindowTypes;
            // Every queued message is handled; recording the stop lets the next AddMessage start
            // the timer again.
            if (count >= sharedWindowTypes.Count)
            {
                timer.Stop();
                timerStopped = true;
            }
            else
            {
                // A shown entry holds the queue at this position until its end flag is set.
                if (sharedWindowTypes[count].IShow)
                {
                    if (sharedWindowTypes[count].IShowEnd)
                    {
                        sharedWindowTypes[count].IShowEnd = true;
                        count++;
                    }
                }
                else
                {
                    next = list[count];
                    // The popup receives its queue position as ZIndex.
                    next.ZIndex = count;
                    if (next != null)
                        Views.Home.MessageUI.Instance(next).PopPrompts();
                    sharedWindowTypes[count].IShow = true;
                }
               
            }
        }
    }

    /// <summary>
    /// One queued popup: TMsg is the title, BMsg the body, ZIndex the queue position set when it is
    /// shown.
    /// </summary>
    public class Msg
    {
        int zIndex;
        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; }
        }

        string tMsg;
        public string TMsg
        {
            get { return tMsg; }
            set { tMsg = value; }
        }

        string bMsg;
        public string BMsg
        {
            get { return bMsg; }
            set { bMsg = value; }
        }
    }

    /// <summary>
    /// Per-message display state kept in step with the message list: whether the popup has been
    /// shown and whether its showing has ended.
    /// </summary>
    public class WindowType
    {
        int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        bool iShow;
        public bool IShow
        {
            get { return iShow; }
            set { iShow = value; }
        }
        bool iShowEnd;
        public bool IShowEnd
        {
            get { return iShowEnd; }
            set { iShowEnd = value; }
        }
    }
}
