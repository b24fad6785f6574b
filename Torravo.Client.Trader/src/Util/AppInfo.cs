using System.Collections.Generic;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Shared state of the running program: the loaded config and the session of the logged-in user.
    /// </summary>
    public class AppInfo
    {
        private static readonly AppInfo instance = new AppInfo();

        public static AppInfo Instance()
        {
            return instance;
        }

        public AppConfigObject AppConfig { get; set; }

        /// <summary>
        /// The station the user logged in to.
        /// </summary>
        public NetworkConfig CurNetwork { get; set; }

        public EOMSObject EOMS { get; set; }

        public LoginObject Login { get; set; }

        public LoginResultObject LoginResult { get; set; }

        public string CounterParty { get; set; }

        public List<WindowType> WindowTypes { get; set; }
    }

    /// <summary>
    /// Trading (ITS) and quote (DDS) server addresses of the current station.
    /// </summary>
    public class EOMSObject
    {
        public string ITSIP { get; set; }
        public int ITSPort { get; set; }
        public string DDSIP { get; set; }
        public int DDSPort { get; set; }
    }
}
