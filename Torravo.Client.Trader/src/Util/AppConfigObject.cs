using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Root of config.xml: the server stations, the last login and the settings the user changes.
    /// </summary>
    [XmlType("Config")]
    public class AppConfigObject
    {
        private string fileName;

        public List<NetworkConfig> ServerList { get; set; } = new List<NetworkConfig>();
        public string LastUrl { get; set; }
        public string Username { get; set; }
        public string CurServer { get; set; }
        public string RiskURL { get; set; }
        public bool IsReadRisk { get; set; }
        public string ColorScheme { get; set; }
        public string PriceShow { get; set; }
        public string ClinchColumns { get; set; }
        public List<string> CustomPrice { get; set; } = new List<string>();
        public List<AlertPriceConfigObject> PriceAlert { get; set; } = new List<AlertPriceConfigObject>();
        public List<AlertAccountConfigObject> AccountAlert { get; set; } = new List<AlertAccountConfigObject>();
        public bool TradeOpen { get; set; } = true;
        public PlaceOrderSet PlaceOrderSet { get; set; }
        public List<FilterTempleteObject> FilterTemplete { get; set; } = new List<FilterTempleteObject>();
        public List<ContextMenuConfig> ContextMenu { get; set; } = new List<ContextMenuConfig>();

        /// <summary>
        /// A missing file gives an empty config, which Save then creates.
        /// </summary>
        public static AppConfigObject Load(string fileName)
        {
            AppConfigObject config = new AppConfigObject();
            if (File.Exists(fileName))
            {
                using (StreamReader reader = new StreamReader(fileName))
                    config = (AppConfigObject)new XmlSerializer(typeof(AppConfigObject)).Deserialize(reader);
            }
            config.fileName = fileName;
            return config;
        }

        /// <summary>
        /// Writes the config back to the file it was loaded from.
        /// </summary>
        public void Save()
        {
            lock (this)
            {
                using (StreamWriter writer = new StreamWriter(fileName))
                    new XmlSerializer(typeof(AppConfigObject)).Serialize(writer, this);
            }
        }
    }

    /// <summary>
    /// One server station. URL is the SSM login server, ITSURL and DDSURL the trading and quote
    /// servers, each as "host:port".
    /// </summary>
    public class NetworkConfig
    {
        public string DisplayName { get; set; }
        public string Code { get; set; }
        public string URL { get; set; }
        public string ITSURL { get; set; }
        public string DDSURL { get; set; }
        public string ReportURL { get; set; }
        public string UpdateURL { get; set; }

        [XmlIgnore]
        public bool IsCheck { get; set; }

        public static string GetHost(string url)
        {
            return url.Substring(0, url.LastIndexOf(':'));
        }

        public static int GetPort(string url)
        {
            return int.Parse(url.Substring(url.LastIndexOf(':') + 1));
        }

        public EOMSObject GetEOMS()
        {
            return new EOMSObject { ITSIP = GetHost(ITSURL), ITSPort = GetPort(ITSURL), DDSIP = GetHost(DDSURL), DDSPort = GetPort(DDSURL) };
        }
    }
}
