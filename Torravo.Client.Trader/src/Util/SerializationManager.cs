using System.Collections.Generic;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// The trading panel's settings, kept in the program's config.xml (AppInfo.AppConfig).
    /// </summary>
    public static class SerializationManager
    {
        /// <summary>
        /// False when trading is switched off in the config.
        /// </summary>
        public static bool TradeOpen
        {
            get { return LoadConfig().TradeOpen; }
        }

        public static AppConfigObject LoadConfig()
        {
            return AppInfo.Instance().AppConfig;
        }

        /// <summary>
        /// The config with its context-menu switches; the order-book menu is shown unless the config hides it.
        /// </summary>
        public static AppConfigObject LoadAppConfig()
        {
            AppConfigObject config = LoadConfig();
            if (!config.ContextMenu.Exists(item => item.Name == "wtzd_order"))
            {
                config.ContextMenu.Add(new ContextMenuConfig { Name = "wtzd_order", Visible = true });
            }
            return config;
        }

        public static void SavePlaceOrderSet(PlaceOrderSet set)
        {
            AppConfigObject config = LoadConfig();
            config.PlaceOrderSet = set;
            config.Save();
        }

        public static List<FilterTempleteObject> LoadFilterTemplete()
        {
            return new List<FilterTempleteObject>(LoadConfig().FilterTemplete);
        }

        /// <summary>
        /// A copy of the template replaces the saved one of the same name, or is added, so the
        /// panel can go on editing its own.
        /// </summary>
        public static void SetFilterTemplete(FilterTempleteObject templete)
        {
            AppConfigObject config = LoadConfig();
            templete = templete.Clone();
            int index = config.FilterTemplete.FindIndex(item => item.Name == templete.Name);
            if (index >= 0)
            {
                config.FilterTemplete[index] = templete;
            }
            else
            {
                config.FilterTemplete.Add(templete);
            }
            config.Save();
        }

        public static void RemoveFilterTemplete(string name)
        {
            AppConfigObject config = LoadConfig();
            config.FilterTemplete.RemoveAll(item => item.Name == name);
            config.Save();
        }
    }
}
