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

        private List<Msg> list;

        DispatcherTimer MDt = null;
        Msg m;
        Msg msg;
        //比较数量
        List<WindowType> WindowCount = new List<WindowType>();
        List<WindowType> MessageCount = null;

        int indexNumber = 0;

        int count = 0;

        bool tbool = true;

        public MessageHelper()
        {
            list = new List<Msg>();
        }


        private static MessageHelper messageHelper;

        public static MessageHelper Instance()
        {
            if (messageHelper == null)
            {
                messageHelper = new MessageHelper();
            }
            return messageHelper;
        }

        /// <summary>
        /// Each message gets a matching WindowType at the same index, so list and WindowCount must
        /// stay the same length. This shared list is also published through AppInfo, so outside
        /// code can mark entries as shown or ended.
        /// </summary>
        public void AddMessage(string tmsg, string bmsg)
        {
            msg = new Msg();
            msg.TMsg = tmsg;
            msg.BMsg = bmsg;
            list.Add(msg);
            WindowCount.Add(new WindowType()
            {
                Index = indexNumber,
                IShow = false,
                IShowEnd = false
            });
            indexNumber++;
            AppInfo.Instance().WindowTypes = WindowCount;
            // A single 600 ms timer is created once and reused. tbool records whether it is
            // stopped, so adding messages while it runs does not restart it.
            if (MDt == null)
            {
                MDt = new DispatcherTimer();
                MDt.Interval = TimeSpan.FromMilliseconds(600);
                MDt.Tick += new EventHandler(MDt_Tick);
            }
            if (tbool)
            {
                MDt.Start();
                tbool = false;
            }

        }

        void MDt_Tick(object sender, EventArgs e)
        {
            MessageCount = AppInfo.Instance().WindowTypes;
            // Once every queued entry has been handled, the timer stops. A later AddMessage starts
            // it again, and the index continues from count.
            if (count >= MessageCount.Count)
            {
                MDt.Stop();
                tbool = true;
            }
            else
            {
                // The helper moves on from an entry only after it is both shown and marked ended.
                // Since only IShow is set here, IShowEnd has to be set somewhere else for the
                // queue to move forward.
                if (MessageCount[count].IShow)
                {
                    if (MessageCount[count].IShowEnd)
                    {
                        MessageCount[count].IShowEnd = true;
                        count++;
                    }
                }
                else
                {
                    // The list position is used as the z-index, so later pop-ups have higher
                    // values.
                    m = list[count];
                    m.ZIndex = count;
                    if (m != null)
                        Views.Home.MessageUI.Instance(m).PopPrompts();
                    MessageCount[count].IShow = true;
                }
               
            }
        }
    }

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
        bool iHideEnd;
        public bool IShowEnd
        {
            get { return iHideEnd; }
            set { iHideEnd = value; }
        }
    }
}
