using System.Net.NetworkInformation;
using System.Threading;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// Watches whether the machine has a network; OnLostConnection is raised once when it has
    /// none, and the checker then stops.
    /// </summary>
    public class InternetChecker
    {
        private static InternetChecker mInstance = new InternetChecker();
        private Timer mTimer;

        public delegate void LostConnection();
        public LostConnection OnLostConnection;

        private InternetChecker()
        {
        }

        public static InternetChecker Instance()
        {
            return mInstance;
        }

        public void Start()
        {
            Stop();
            mTimer = new Timer(Check, null, 0, 5000);
        }

        public void Stop()
        {
            EndTimer();
        }

        /// <summary>
        /// Only the call that ends the running timer raises the event.
        /// </summary>
        private void Check(object state)
        {
            if (!NetworkInterface.GetIsNetworkAvailable() && EndTimer() && OnLostConnection != null)
            {
                OnLostConnection();
            }
        }

        private bool EndTimer()
        {
            Timer timer = Interlocked.Exchange(ref mTimer, null);
            if (timer == null)
            {
                return false;
            }
            timer.Dispose();
            return true;
        }
    }
}
