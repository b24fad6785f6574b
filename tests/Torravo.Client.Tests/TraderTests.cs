using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;
using Xunit;

namespace Torravo.Client.Tests
{
    using Common = Torravo.Client.Trader.Util.Common;

    public class TraderTests
    {
        public TraderTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ShippedConfigNamesTheStandInStation()
        {
            AppConfigObject config = AppConfigObject.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstsTrader.AppConfigFilename));
            NetworkConfig station = config.ServerList.Find(n => n.URL == config.LastUrl);
            EOMSObject eoms = station.GetEOMS();
            Assert.Equal("127.0.0.1", NetworkConfig.GetHost(station.URL));
            Assert.Equal(7100, NetworkConfig.GetPort(station.URL));
            Assert.Equal(7101, eoms.DDSPort);
            Assert.Equal(7102, eoms.ITSPort);
            Assert.Equal("http://127.0.0.1:7103/report", station.ReportURL);
            Assert.False(config.IsReadRisk);
        }

        [Fact]
        public void ConfigSavesAndReloadsAlertsAndCustomQuotes()
        {
            string file = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstsTrader.AppConfigFilename), file, true);
            AppConfigObject config = AppConfigObject.Load(file);
            config.CustomPrice = new System.Collections.Generic.List<string> { "AG", "AU" };
            config.PriceAlert.Add(new AlertPriceConfigObject { SeqId = 1, Symbol = "AG", BuySell = 2, Condition1 = 1, Value1 = 3600, StartTime = DateTime.Today.AddHours(9), EndTime = DateTime.Today.AddHours(15) });
            config.AccountAlert.Add(new AlertAccountConfigObject { SeqId = 2, Type = 1, Condition2 = 1, Value2 = 80 });
            config.IsReadRisk = true;
            config.Save();

            AppConfigObject loaded = AppConfigObject.Load(file);
            File.Delete(file);
            Assert.Equal(new[] { "AG", "AU" }, loaded.CustomPrice);
            Assert.Equal(3600, loaded.PriceAlert[0].Value1);
            Assert.Equal(2, loaded.PriceAlert[0].BuySell);
            Assert.Equal(15, loaded.PriceAlert[0].EndTime.Hour);
            Assert.Equal(80, loaded.AccountAlert[0].Value2);
            Assert.True(loaded.IsReadRisk);
            Assert.Single(loaded.ServerList);
        }

        [Fact]
        public void FormatsRoundToFixedDecimalsThatParseBack()
        {
            Assert.Equal("12.35", Common.FormatToPrice(12.345f, 2));
            Assert.Equal("15.00", Common.FormatToData(12.5 + 2.5));
            Assert.Equal("-3.20", Common.FormatToData(0 - 3.2f));
            Assert.Equal("3521", Common.FormatToPrice(3521.4f, 0));
            Assert.Equal(3520f, Convert.ToSingle(Common.AddParentheses(3521f - 1f)));
        }

        [Fact]
        public void ChangeCarriesTheSignTheColourReads()
        {
            Assert.Equal("+1.5000", Common.FormatNumberOrRange(1.5f, false, 4));
            Assert.Equal("-0.25%", Common.FormatNumberOrRange(-0.25f, true, 2));
            Assert.Equal("0.00", Common.FormatNumberOrRange(0f, false, 2));
        }

        [Fact]
        public void LastWorkdaySkipsTheWeekend()
        {
            Assert.Equal(new DateTime(2026, 12, 11), Common.GetLastWorkday(new DateTime(2026, 12, 14, 10, 0, 0)));
            Assert.Equal(new DateTime(2026, 12, 11), Common.GetLastWorkday(new DateTime(2026, 12, 13)));
            Assert.Equal(new DateTime(2026, 12, 15), Common.GetLastWorkday(new DateTime(2026, 12, 16)));
        }

        [Fact]
        public void RemoveStrDropsTrailingZerosOnce()
        {
            Assert.Equal("0.1", Common.RemoveStr("0.1000"));
            Assert.Equal("5", Common.RemoveStr(Common.RemoveStr("5.00")));
            Assert.Equal("100", Common.RemoveStr("100"));
        }
    }
}
