using System;
using System.IO;
using System.Windows;
using log4net.Config;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.Home;
using Torravo.Client.Trader.Views.User;

namespace Torravo.Client.Trader
{
    /// <summary>
    /// Start: log4net and config.xml from beside the exe, the saved colour scheme, then the risk
    /// disclosure until it is accepted, else the login.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            XmlConfigurator.Configure(new FileInfo(Path.Combine(dir, "log4net.config")));
            AppConfigObject config = AppConfigObject.Load(Path.Combine(dir, ConstsTrader.AppConfigFilename));
            AppInfo.Instance().AppConfig = config;

            if (config.ColorScheme != null)
                HomeUI.SetColorScheme(config.ColorScheme);

            if (!config.IsReadRisk)
                new RiskUI().Show();
            else
                new LoginUI().Show();
        }
    }
}
