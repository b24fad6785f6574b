using System.Collections.Generic;
using Torravo.Client.Trader.Model;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// The configured alerts as rows for the alert grid.
    /// </summary>
    public class AlertList
    {
        private static readonly AlertList instance = new AlertList();

        public static AlertList Instance()
        {
            return instance;
        }

        public List<AlertResultObjectVO> GetValues()
        {
            return new AlertResultObjectVO().DataProcess();
        }
    }
}
