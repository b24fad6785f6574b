/*
 * Tests the trader's formatting helpers, its config file, and the converters that build grid rows
 * from positions, hold details and alerts. Converters read the process-wide PriceList,
 * HoldPosition, AppInfo and AlertManage singletons, so each test seeds them first with its own
 * symbols (TRD1 to TRD4) to avoid clashing with the others. The constructor sets the invariant
 * culture so that the expected strings use a dot as the decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Threading;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Xunit;

namespace Torravo.Client.Tests
{
    using Common = Torravo.Client.Trader.Util.Common;

    /// <summary>
    /// Runs in one collection with the other users of the shared singletons, since the alert rows
    /// reload AlertManage's rules.
    /// </summary>
    [Collection("servers")]
    public class TraderTests
    {
        /// <summary>
        /// xUnit builds an instance for each test, so the culture is set on the thread before every
        /// test.
        /// </summary>
        public TraderTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ShippedConfigNamesTheStandInStation()
        {
            // Reads the config shipped beside the test binaries; the station is the server entry
            // whose URL equals LastUrl.
            AppConfigObject config = AppConfigObject.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstsTrader.AppConfigFilename));
            NetworkConfig station = config.ServerList.Find(n => n.URL == config.LastUrl);
            EOMSObject eoms = station.GetEOMS();
            Assert.Equal("127.0.0.1", NetworkConfig.GetHost(station.URL));
            // The host and SSM port come from the station URL, and the DDS and ITS ports from its
            // EOMS entry.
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
            // A temp copy keeps Save from writing over the shipped config that other tests read.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstsTrader.AppConfigFilename), file, true);
            AppConfigObject config = AppConfigObject.Load(file);
            config.CustomPrice = new List<string> { "AG", "AU" };
            config.PriceAlert.Add(new AlertPriceConfigObject { SeqId = 1, Symbol = "AG", BuySell = 2, Condition1 = 1, Value1 = 3600, StartTime = DateTime.Today.AddHours(9), EndTime = DateTime.Today.AddHours(15) });
            config.AccountAlert.Add(new AlertAccountConfigObject { SeqId = 2, Type = 1, Condition2 = 1, Value2 = 80 });
            config.IsReadRisk = true;
            config.Save();

            AppConfigObject loaded = AppConfigObject.Load(file);
            // The file is deleted before any assert, so a failed assert cannot leave it behind.
            File.Delete(file);
            Assert.Equal(new[] { "AG", "AU" }, loaded.CustomPrice);
            Assert.Equal(3600, loaded.PriceAlert[0].Value1);
            Assert.Equal(2, loaded.PriceAlert[0].BuySell);
            // Only the hour is compared, since StartTime and EndTime are built from today's date.
            Assert.Equal(15, loaded.PriceAlert[0].EndTime.Hour);
            Assert.Equal(80, loaded.AccountAlert[0].Value2);
            Assert.True(loaded.IsReadRisk);
            // Saving and reloading must not duplicate the one server entry.
            Assert.Single(loaded.ServerList);
        }

        [Fact]
        public void FormatsRoundToFixedDecimalsThatParseBack()
        {
            // 12.345 rounds to "12.35" at two decimals, and 3521.4 at zero decimals gives "3521".
            Assert.Equal("12.35", Common.FormatToPrice(12.345f, 2));
            Assert.Equal("15.00", Common.FormatToData(12.5 + 2.5));
            Assert.Equal("-3.20", Common.FormatToData(0 - 3.2f));
            Assert.Equal("3521", Common.FormatToPrice(3521.4f, 0));
            // DropFloatNoise must give a string that Convert.ToSingle reads back as exactly 3520.
            Assert.Equal(3520f, Convert.ToSingle(Common.DropFloatNoise(3521f - 1f)));
        }

        [Fact]
        public void ChangeCarriesTheSignTheColourReads()
        {
            // A positive change gets a leading "+", a negative one keeps its "-", zero gets no
            // sign, and the range form adds "%".
            Assert.Equal("+1.5000", Common.FormatNumberOrRange(1.5f, false, 4));
            Assert.Equal("-0.25%", Common.FormatNumberOrRange(-0.25f, true, 2));
            Assert.Equal("0.00", Common.FormatNumberOrRange(0f, false, 2));
        }

        [Fact]
        public void LastWorkdaySkipsTheWeekend()
        {
            // A Monday morning and the Sunday before both give the previous Friday, a Wednesday
            // gives the Tuesday, and the time of day is dropped.
            Assert.Equal(new DateTime(2026, 12, 11), Common.GetLastWorkday(new DateTime(2026, 12, 14, 10, 0, 0)));
            Assert.Equal(new DateTime(2026, 12, 11), Common.GetLastWorkday(new DateTime(2026, 12, 13)));
            Assert.Equal(new DateTime(2026, 12, 15), Common.GetLastWorkday(new DateTime(2026, 12, 16)));
        }

        [Fact]
        public void TrailingZerosAreDroppedOnce()
        {
            Assert.Equal("0.1", Common.TrimTrailingZeros("0.1000"));
            // Applying the trim twice to "5.00" still gives "5", and "100" keeps the zeros of its
            // integer part.
            Assert.Equal("5", Common.TrimTrailingZeros(Common.TrimTrailingZeros("5.00")));
            Assert.Equal("100", Common.TrimTrailingZeros("100"));
        }

        [Fact]
        public void PositionRowsPerSideAreKeyedAndValuedAtTheClosingQuote()
        {
            // Multiplier 10 and one decimal for TRD1 set the scale and format of the values
            // checked below.
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "TRD1", NameCN = "测试一", Buy = 100, Sell = 101, DecimalNum = 1, Multiplier = 10 });
            List<AccountPositionResultObjectVO> rows = new AccountPositionResultObjectVO().DataProcess(new List<AccountPositionResultObject>
            {
                new AccountPositionResultObject { Symbol = "TRD1", ShortPosition = 2, ShortAvgPrice = 99.5f, LongPosition = 3, LongAvgPrice = 98.345f, BODLongPosition = 4, TodayOpenLongQty = 1 }
            });
            // One row per side is expected, short before long; the key is the symbol plus the
            // side's label.
            Assert.Equal(new[] { "TRD1卖出", "TRD1买入" }, rows.Select(r => r.Unique));
            Assert.Equal("100.0", rows[0].PresentPrice);
            // The short row is valued at Buy: (99.5 − 100) × 2 × 10 = −10.00.
            Assert.Equal("-10.00", rows[0].FloatingProfit);
            Assert.Equal("101.0", rows[1].CurrentPrice);
            Assert.Equal("98.35", rows[1].AvgPrice);
            // The long row is valued at Sell: (101 − 98.35) × 3 × 10 = 79.50, the average taken at
            // its shown two decimals.
            Assert.Equal("79.50", rows[1].ProfitLoss);
            Assert.Equal(2, rows[1].NumberPositions);
            Assert.Equal("测试一", rows[1].Name);
        }

        [Fact]
        public void HoldDetailRowsUseThePositionAverageOrZero()
        {
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "TRD2", Buy = 51, Sell = 52, DecimalNum = 2 });
            // The position gives TRD2 its average; TRD3 gets neither a quote nor a position.
            HoldPosition.Instance().AddPosition(new AccountPositionResultObject { Symbol = "TRD2", LongPosition = 5, LongAvgPrice = 50.124f });
            HoldDetailGroupObjectVO converter = new HoldDetailGroupObjectVO();
            List<HoldDetailGroupObject> details = new List<HoldDetailGroupObject>
            {
                new HoldDetailGroupObject { StockSymbol = "TRD2", BuySell = EBuySell.Buy, HoldQty = 2, Price = 50, InternalId = "7" },
                new HoldDetailGroupObject { StockSymbol = "TRD3", BuySell = EBuySell.Sell, HoldQty = 1, Price = 9 }
            };
            // The first call's result is discarded; the second call on the same converter must
            // still give two rows.
            converter.DataProcess(details);
            List<HoldDetailGroupObjectVO> rows = converter.DataProcess(details);
            Assert.Equal(2, rows.Count);
            Assert.Equal("买入", rows[0].BuySell);
            Assert.Equal("52.00", rows[0].NowPrice);
            Assert.Equal("50.00", rows[0].HoldPrice);
            Assert.Equal("50.12", rows[0].AvgPrice);
            // The profit uses the position average, not the hold price: (52 − 50.12) × 2 = 3.76.
            Assert.Equal("3.76", rows[0].FloatingProfit);
            Assert.Equal("7", rows[0].InternalId);
            // With no quote, the price shows "0" and the profit is the number 0, not a string.
            Assert.Equal("0", rows[1].NowPrice);
            Assert.Equal(0, rows[1].FloatingProfit);
        }

        [Fact]
        public void AlertConfigRowsDescribeConditionsAndWays()
        {
            AppConfigObject config = new AppConfigObject { Username = "demo" };
            config.PriceAlert.Add(new AlertPriceConfigObject { SeqId = 1, Symbol = "AG", BuySell = 1, Condition1 = 1, Value1 = 12.5f, Condition2 = 1, Value2 = 10, AlertPop = 1, AlertSound = 1, StartTime = DateTime.Today.AddHours(9.5), EndTime = DateTime.Today.AddHours(15) });
            config.AccountAlert.Add(new AlertAccountConfigObject { SeqId = 2, Type = 1, Condition1 = 1, Value1 = 80, AlertSound = 1 });
            // The converter reads alert rules from the AppInfo singleton, so the config is
            // installed there first.
            AppInfo.Instance().AppConfig = config;
            List<AlertResultObjectVO> rows = new AlertResultObjectVO().DataProcess();
            // Condition1 gives "≥" and Condition2 gives "≤" with the same code 1; the parts are
            // joined with "、".
            Assert.Equal("买入价≥12.5、买入价≤10", rows[0].AlertConditions);
            Assert.Equal("信息、声音", rows[0].AlertWay);
            Assert.Equal("09:30:00--15:00:00", rows[0].EffectiveTime);
            Assert.Equal("demo", rows[1].AlertObject);
            Assert.Equal("风险率≥80%", rows[1].AlertConditions);
            Assert.Equal("声音", rows[1].AlertWay);
            // Rows keep the order of the config, price alerts first, and carry each rule's SeqId.
            Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.RuleId));
        }

        [Fact]
        public void FiredAlertRowKeepsItsRuleAndPrompt()
        {
            List<AlertResultObject> fired = new List<AlertResultObject>();
            // The alert handler is set only around AddPrice and cleared after it, so alerts from
            // other tests are not collected.
            AlertManage.Instance().OnAlertResult = fired.Add;
            AlertManage.Instance().SetPriceConfig(new List<AlertPriceConfigObject>
            {
                new AlertPriceConfigObject { SeqId = 5, Symbol = "TRD4", BuySell = 2, Condition1 = 1, Value1 = 100, AlertSound = 1, FrequencyTimes = 1, StartTime = DateTime.Today, EndTime = DateTime.Today.AddSeconds(86399) }
            });
            // A Sell of 101 meets Sell ≥ 100 within a window covering all of today, so exactly one
            // alert must fire.
            AlertManage.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "TRD4", Sell = 101 });
            AlertManage.Instance().OnAlertResult = null;
            AlertResultVO row = new AlertResultVO().DataProcess(fired.Single());
            Assert.Equal("行情预警", row.Type);
            Assert.Equal("卖出价≥100   ", row.Condition);
            Assert.Equal(101f, row.Value);
            Assert.Equal(2, row.Prompt);
            Assert.Equal(5, row.RuleId);
            // Eight characters fit an hour-minute-second time stamp.
            Assert.Equal(8, row.UpdateTime.Length);
        }
    }
}
