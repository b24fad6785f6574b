/*
 * Exercises the client's price bounds, quantity limits, holding bookkeeping, quote merging and
 * alert matching directly on the shared singletons, with no server involved. Most tests seed one
 * fixed quote through Quote (Buy 100, Sell 98, spread 0.5, multiplier 10, margin rate 0.1), and
 * the expected limits and amounts below are worked out from those numbers. The singletons keep
 * everything added to them and nothing here clears them, so each test relies on its own symbols.
 * The alert test removes its rules and handler at the end, so later tests start without them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Xunit;

namespace Torravo.Client.Tests
{
    /// <summary>
    /// PriceList, HoldPosition, HoldDetail, OrderBooks and AlertManage are singletons shared with
    /// other test classes, so every test here uses symbols of its own ("CU..."), and only this class
    /// touches AlertManage besides TraderTests, which shares its collection.
    /// </summary>
    [Collection("servers")]
    public class CommonUtilTests
    {
        /// <summary>
        /// Returns what AddPrice returns, which the merge test compares by reference with the
        /// stored image. The values are chosen so that each bound comes out as Buy or Sell plus or
        /// minus the 0.5 spread.
        /// </summary>
        private static SubPriceResultObject Quote(string symbol)
        {
            return PriceList.Instance().AddPrice(new SubPriceResultObject()
            {
                StockSymbol = symbol, Buy = 100, Sell = 98, MinPriceSpread = 0.5f, DecimalNum = 2,
                Multiplier = 10, MarginRate = 0.1f, MaxQty = 20, MaxHoldQty = 30, NameCN = "测试"
            });
        }

        /// <summary>
        /// Checks the result and both out values of one bound check. The limit is compared to three
        /// decimal places, so float rounding of values such as 99.5 does not fail the test.
        /// </summary>
        private static void AssertBound(bool ok, PriceHelper.PriceCondition condition, float limit, bool expectedOk, PriceHelper.PriceCondition expectedCondition, float expectedLimit)
        {
            Assert.Equal(expectedOk, ok);
            Assert.Equal(expectedCondition, condition);
            Assert.Equal(expectedLimit, limit, 3);
        }

        [Fact]
        public void OpenLimitAndItsStopsAreBoundBySide()
        {
            Quote("CU1");
            PriceHelper.PriceCondition c;
            float limit;
            // With Buy 100 and spread 0.5, a buy open limit is bound at 100 - 0.5 = 99.5, so 99.5
            // passes and 99.6 is refused. A sell limit is bound from below at 98 + 0.5 = 98.5, so
            // 98.4 fails.
            AssertBound(PriceHelper.CheckOpenLimitPrice("CU1", EBuySell.Buy, 99.5f, 100, 98, out c, out limit), c, limit, true, PriceHelper.PriceCondition.LessThan, 99.5f);
            AssertBound(PriceHelper.CheckOpenLimitPrice("CU1", EBuySell.Buy, 99.6f, 100, 98, out c, out limit), c, limit, false, PriceHelper.PriceCondition.LessThan, 99.5f);
            AssertBound(PriceHelper.CheckOpenLimitPrice("CU1", EBuySell.Sell, 98.4f, 100, 98, out c, out limit), c, limit, false, PriceHelper.PriceCondition.Ge, 98.5f);
            // Stops of an open limit are bound from the order's own price, not from the quote. A
            // buy at 99.5 needs a stop gain above 99.5 + 0.5 = 100, so 101 passes.
            AssertBound(PriceHelper.CheckOpenStopGainPrice("CU1", EBuySell.Buy, 101, 99.5f, out c, out limit), c, limit, true, PriceHelper.PriceCondition.GreaterThan, 100);
            // The stop loss must stay under 99.5 - 0.5 = 99, so a stop loss equal to the order
            // price is refused.
            AssertBound(PriceHelper.CheckOpenStopLossPrice("CU1", EBuySell.Buy, 99.5f, 99.5f, out c, out limit), c, limit, false, PriceHelper.PriceCondition.LessThan, 99);
            // A sell's stop gain of 0 passes against its bound of 98.5 - 0.5 = 98.
            AssertBound(PriceHelper.CheckOpenStopGainPrice("CU1", EBuySell.Sell, 0, 98.5f, out c, out limit), c, limit, true, PriceHelper.PriceCondition.LessThan, 98);
        }

        [Fact]
        public void CloseStopsAndTraceAreBoundBySide()
        {
            Quote("CU2");
            PriceHelper.PriceCondition c;
            float limit;
            // A buy closes a short at the Buy quote: stop gain below it, stop loss above it.
            AssertBound(PriceHelper.CheckCloseStopGainPrice("CU2", EBuySell.Buy, 99, 100, 98, out c, out limit), c, limit, true, PriceHelper.PriceCondition.LessThan, 99.5f);
            // On the buy side the bound for a stop loss is 100 + 0.5 = 100.5, so 100 fails. A sell
            // closes a long at the Sell quote 98, which gives a stop gain above 98.5 and a stop
            // loss under 97.5.
            AssertBound(PriceHelper.CheckCloseStopLossPrice("CU2", EBuySell.Buy, 100, 100, 98, out c, out limit), c, limit, false, PriceHelper.PriceCondition.Up, 100.5f);
            AssertBound(PriceHelper.CheckCloseStopGainPrice("CU2", EBuySell.Sell, 98, 100, 98, out c, out limit), c, limit, false, PriceHelper.PriceCondition.Up, 98.5f);
            AssertBound(PriceHelper.CheckCloseStopLossPrice("CU2", EBuySell.Sell, 97, 100, 98, out c, out limit), c, limit, true, PriceHelper.PriceCondition.LessThan, 97.5f);
            // Trace triggers are bound by the quote they would be hit from. An up trigger must be
            // at least Buy 100 + 0.5 = 100.5. A down trigger must be under Sell 98 - 0.5 = 97.5,
            // so 98 is refused.
            AssertBound(PriceHelper.CheckTracePrice("CU2", EUpDown.Up, 100.5f, 100, 98, out c, out limit), c, limit, true, PriceHelper.PriceCondition.GreaterThan, 100.5f);
            AssertBound(PriceHelper.CheckTracePrice("CU2", EUpDown.Down, 98, 100, 98, out c, out limit), c, limit, false, PriceHelper.PriceCondition.LessThan, 97.5f);
        }

        [Fact]
        public void FloatingProfitUsesTheQuoteTheHoldingClosesAt()
        {
            Quote("CU3");
            // With multiplier 10, a long of 2 opened at 95 is valued at the Sell quote it closes
            // at: (98 - 95) × 2 × 10 = 60. A short opened at 105 is valued at Buy: (105 - 100) × 2
            // × 10 = 100.
            Assert.Equal(60f, PriceHelper.CalcFloatPL("CU3", EBuySell.Buy, 2, 95, 100, 98), 3);
            Assert.Equal(100f, PriceHelper.CalcFloatPL("CU3", EBuySell.Sell, 2, 105, 100, 98), 3);
            // When both quotes are 0, the result is expected to be exactly 0 rather than computed
            // from them.
            Assert.Equal(0f, PriceHelper.CalcFloatPL("CU3", EBuySell.Buy, 2, 95, 0, 0));
        }

        [Fact]
        public void MaxQuantityFollowsMarginHoldingAndProductLimits()
        {
            Quote("CU4");
            // Margin per lot at price 100 is 100 × 10 × 0.1 = 100, so a trade limit of 1000 allows
            // 10 lots. A limit of 1000000 would allow 10000, but the result is capped at the 20
            // passed in, and a null account gives that 20 as well.
            Assert.Equal(10, PriceHelper.GetMaxOrderQty("CU4", 20, new AccountCaptialResultObject() { TradeLimit = 1000 }, 100));
            Assert.Equal(20, PriceHelper.GetMaxOrderQty("CU4", 20, new AccountCaptialResultObject() { TradeLimit = 1000000 }, 100));
            Assert.Equal(20, PriceHelper.GetMaxOrderQty("CU4", 20, null, 100));
            // A MaxHoldQty of 30, less the 20 long and 5 short already held, leaves 5. So opening
            // 5 passes and 6 is refused, and a symbol with neither quote nor position gives 0.
            HoldPosition.Instance().AddPosition(new AccountPositionResultObject() { Symbol = "CU4", LongPosition = 20, ShortPosition = 5 });
            Assert.Equal(5, PriceHelper.GetSymbolMaxQty("CU4"));
            Assert.True(PriceHelper.CheckSymbolOpenQty("CU4", 5));
            Assert.False(PriceHelper.CheckSymbolOpenQty("CU4", 6));
            Assert.Equal(0, PriceHelper.GetSymbolMaxQty("CU-none"));
        }

        [Fact]
        public void CloseQuantityIsCheckedAgainstHoldingLessPendingCloses()
        {
            HoldPosition.Instance().AddPosition(new AccountPositionResultObject() { Symbol = "CU5", LongPosition = 10 });
            // A pending sell close of 4 on the long holding, which the close check has to count
            // against it.
            OrderBooks.Instance().AddOrderBook(new OrderBookObject()
            {
                StockSymbol = "CU5", OrderNumber = "CU5-1", Qty = 4, BuySell = EBuySell.Sell, OpenClose = EOpenClose.Close,
                SubmitType = 32, CombinedTypeBit = (int)OrderObject.CombinedType.StopGain, LimitedPrice = 120, Status = EOrderStatus.UnCompleted
            });
            // The long of 10, less the pending close of 4, leaves 6 that may still be closed. A
            // buy would close shorts, and there are none.
            Assert.True(PriceHelper.CheckCloseLimitQty("CU5", EBuySell.Sell, 6));
            Assert.False(PriceHelper.CheckCloseLimitQty("CU5", EBuySell.Sell, 7));
            Assert.False(PriceHelper.CheckCloseLimitQty("CU5", EBuySell.Buy, 1));
            // A position closed to nothing is dropped, and no position refuses the close.
            HoldPosition.Instance().AddPosition(new AccountPositionResultObject() { Symbol = "CU5" });
            Assert.Null(HoldPosition.Instance().GetPosition("CU5"));
            Assert.False(PriceHelper.CheckCloseLimitQty("CU5", EBuySell.Sell, 1));
        }

        [Fact]
        public void HoldingCloseTakesTheNamedHoldingFirst()
        {
            // Builds a completed fill report for CU6. For a close, the memo names the opening
            // order the close takes first.
            Func<string, EOpenClose, EBuySell, int, string, OrderBookObject> report = (no, oc, bs, qty, memo) => new OrderBookObject()
            {
                StockSymbol = "CU6", OrderNumber = no, TranscationNumber = "T" + no, OpenClose = oc, BuySell = bs, Qty = qty, Price = 100,
                Memo = memo, Status = EOrderStatus.Completed
            };
            HoldDetail.Instance().AddOrderBook(report("CU6-1", EOpenClose.Open, EBuySell.Buy, 3, null));
            HoldDetail.Instance().AddOrderBook(report("CU6-2", EOpenClose.Open, EBuySell.Buy, 2, null));
            // The close of 3 is added twice with the same order and transaction numbers, and the
            // expected result counts it once. It takes all 2 of CU6-2 first and then 1 of CU6-1,
            // which leaves only CU6-1, holding 2.
            HoldDetail.Instance().AddOrderBook(report("CU6-3", EOpenClose.Close, EBuySell.Sell, 3, "Close:CU6-2;"));
            HoldDetail.Instance().AddOrderBook(report("CU6-3", EOpenClose.Close, EBuySell.Sell, 3, "Close:CU6-2;"));
            List<HoldDetailGroupObject> held = HoldDetail.Instance().GetGroupList().FindAll(g => g.StockSymbol == "CU6");
            Assert.Single(held);
            Assert.Equal("CU6-1", held[0].InternalId);
            Assert.Equal(2, held[0].HoldQty);
            // The stop leg of an OAO group closes the holding its opening leg made.
            OrderBookObject open = report("CU6-4", EOpenClose.Open, EBuySell.Buy, 1, null), stop = report("CU6-5", EOpenClose.Close, EBuySell.Sell, 1, null);
            // Both legs share the group name in GroupId and differ only in SEQ. The stop leg
            // carries no memo, yet CU6-1 still holds 2, so its close of 1 came off CU6-4, and that
            // holding is gone.
            open.GroupId = "OAO:OAOGroup=g6,SEQ=1";
            stop.GroupId = "OAO:OAOGroup=g6,SEQ=2";
            HoldDetail.Instance().AddOrderBook(open);
            HoldDetail.Instance().AddOrderBook(stop);
            held = HoldDetail.Instance().GetGroupList().FindAll(g => g.StockSymbol == "CU6");
            Assert.Equal(2, held.Single().HoldQty);
        }

        [Fact]
        public void TwoLegGroupKeepsItsPendingStopAfterTheOpeningFills()
        {
            // Builds one leg of the CU10g group; every leg is an opening buy of 1 at 100, and only
            // SEQ, the type bits and the status differ.
            Func<string, string, int, EOrderStatus, OrderBookObject> leg = (no, seq, bits, status) => new OrderBookObject()
            {
                StockSymbol = "CU10", OrderNumber = no, GroupId = "OAO:OAOGroup=CU10g," + seq, CombinedTypeBit = bits,
                BuySell = EBuySell.Buy, OpenClose = EOpenClose.Open, Qty = 1, LimitedPrice = 100, Status = status
            };
            int combined = (int)OrderObject.CombinedType.Combined;
            OrderBooks.Instance().AddOrderBook(leg("CU10-1", "SEQ=1", combined, EOrderStatus.UnCompleted));
            OrderBooks.Instance().AddOrderBook(leg("CU10-2", "SEQ=2", combined | (int)OrderObject.CombinedType.StopGain, EOrderStatus.UnCompleted));
            // A second report for CU10-1 marks the opening leg Completed. The stop-gain entry must
            // still be there, keep its own order number and stay pending, so the fill must not
            // close the group.
            OrderBooks.Instance().AddOrderBook(leg("CU10-1", "SEQ=1", combined, EOrderStatus.Completed));
            OrderBookObject group = OrderBooks.Instance().GetList(OrderBooks.SearchType.All).Single(o => o.StockSymbol == "CU10" && o.DealType == EDealType.StopGainOrder);
            Assert.Equal("CU10-2", group.OrderNumber);
            Assert.Equal(EOrderStatus.UnCompleted, group.Status);
        }

        [Fact]
        public void PriceUpdateIsMergedIntoTheStoredImage()
        {
            // This update carries only Sell, yet AddPrice returns the same object as the first
            // call. That object has Sell updated and Buy and name kept, so updates are merged into
            // the stored image instead of replacing it.
            SubPriceResultObject image = Quote("CU7");
            SubPriceResultObject stored = PriceList.Instance().AddPrice(new SubPriceResultObject() { StockSymbol = "CU7", Sell = 98.5f });
            Assert.Same(image, stored);
            Assert.Equal(98.5f, stored.Sell);
            Assert.Equal(100f, stored.Buy);
            Assert.Equal("测试", stored.NameCN);
            Assert.Same(stored, PriceList.Instance().GetPrice("CU7"));
            Assert.Contains("CU7", PriceList.Instance().GetSymbolList());
            // The curve for the symbol gains one point per update, here the Sells 98 and then
            // 98.5.
            List<PriceList.PriceUnit> curve = PriceList.Instance().GetList("CU7");
            Assert.Equal(new[] { 98f, 98.5f }, curve.ConvertAll(u => u.Sell));
        }

        [Fact]
        public void PriceBackToThePreviousCloseTakesAChangeOfZero()
        {
            // The first update carries a change of 1 against the close of 100. The second reports
            // a price equal to that close, and the change and rate are expected to drop to 0
            // instead of keeping the earlier 1.
            PriceList.Instance().AddPrice(new SubPriceResultObject() { StockSymbol = "CU9", Price = 101, ClosePrice = 100, ChangeNum = 1, ChangeRate = 1 });
            SubPriceResultObject stored = PriceList.Instance().AddPrice(new SubPriceResultObject() { StockSymbol = "CU9", Price = 100 });
            Assert.Equal(0f, stored.ChangeNum);
            Assert.Equal(0f, stored.ChangeRate);
        }

        [Fact]
        public void ClosePriceShowsTheQuoteDecimals()
        {
            // A ClosePrice of 398.5 with DecimalNum 2 is expected to show two decimals, as 398.50.
            SubPriceResultObjectVO row = new SubPriceResultObjectVO().ObjectTransform(new SubPriceResultObject() { ClosePrice = 398.5f, DecimalNum = 2 });
            Assert.Equal("398.50", row.ClosePrice);
        }

        /// <summary>
        /// Builds a rule for CU8 with Condition1 1 and Value1 100; in the test a Buy of 101 fires
        /// it and 99 does not. FrequencySecond and FrequencyTimes limit how often it may fire.
        /// </summary>
        private static AlertPriceConfigObject PriceRule(int seqId, DateTime start, DateTime end, int seconds, int times)
        {
            return new AlertPriceConfigObject()
            {
                SeqId = seqId, Symbol = "CU8", BuySell = 1, Condition1 = 1, Value1 = 100, StartTime = start, EndTime = end,
                FrequencySecond = seconds, FrequencyTimes = times
            };
        }

        [Fact]
        public void AlertsFireInsideTheirWindowAndWithinTheirFrequency()
        {
            List<AlertResultObject> fired = new List<AlertResultObject>();
            AlertManage alerts = AlertManage.Instance();
            // Collects fired alerts. The handler is set back to null at the end, so later tests do
            // not add to this list.
            alerts.OnAlertResult = r => fired.Add(r);
            DateTime now = DateTime.Now;
            // Rule 1 is open all day and may fire twice with no spacing. Rule 2's window opens two
            // hours ahead, so it does not fire here. Rule 3 is open all day but spaced 3600
            // seconds apart, so it fires once.
            List<AlertPriceConfigObject> rules = new List<AlertPriceConfigObject>()
            {
                PriceRule(1, DateTime.Today, DateTime.Today.AddSeconds(86399), 0, 2),
                PriceRule(2, now.AddHours(2), now.AddHours(3), 0, 5),
                PriceRule(3, DateTime.Today, DateTime.Today.AddSeconds(86399), 3600, 5)
            };
            alerts.SetPriceConfig(rules);
            // The caller's list is cleared after SetPriceConfig, and SeqId 0, which no rule has,
            // is removed. The prices that follow still find all three rules active.
            rules.Clear();
            alerts.RemovePriceConfig(0);
            // Buys of 101, 102 and 103 are above 100. Rule 1 fires at 101 and 102 and has then
            // used its two times, rule 3 fires at 101 only, and 99 fires nothing, which gives
            // SeqIds 1, 3, 1.
            for (int i = 0; i < 3; i++)
            {
                alerts.AddPrice(new SubPriceResultObject() { StockSymbol = "CU8", Buy = 101 + i });
            }
            alerts.AddPrice(new SubPriceResultObject() { StockSymbol = "CU8", Buy = 99 });
            Assert.Equal(new[] { 1, 3, 1 }, fired.ConvertAll(r => r.PriceConfig.SeqId));
            Assert.Equal(101f, fired[0].Value);
            Assert.Equal(AlertResultObject.AlertType.Price, fired[0].Type);

            fired.Clear();
            // Rule 4 is type 1 with value 50, which the fired value 60 shows is compared as a risk
            // ratio in percent. Rule 14 is type 3 with value 500, compared as an amount of profit.
            alerts.SetAccountConfig(new List<AlertAccountConfigObject>()
            {
                new AlertAccountConfigObject() { SeqId = 4, Type = 1, Condition1 = 1, Value1 = 50, StartTime = DateTime.Today, EndTime = DateTime.Today.AddSeconds(86399), FrequencyTimes = 5 },
                new AlertAccountConfigObject() { SeqId = 14, Type = 3, Condition1 = 1, Value1 = 500, StartTime = DateTime.Today, EndTime = DateTime.Today.AddSeconds(86399), FrequencyTimes = 5 }
            });
            // A null capital is expected to be ignored. The first capital has risk 40 and TotalPL
            // 600, and rule 14 fired after rule 4, so nothing fired on it. The second has risk 60
            // and UnRealPL 600 and fires both, so type 3 reads UnRealPL.
            alerts.AddAccountCaptial(null);
            alerts.AddAccountCaptial(new AccountCaptialResultObject() { RiskRatio = 0.4f, MntMargin = 100, TotalPL = 600 });
            alerts.AddAccountCaptial(new AccountCaptialResultObject() { RiskRatio = 0.6f, MntMargin = 100, UnRealPL = 600 });
            Assert.Equal(new[] { 4, 14 }, fired.ConvertAll(r => r.AccountConfig.SeqId));
            Assert.Equal(60f, fired[0].Value, 3);
            Assert.Equal(600f, fired[1].Value);
            Assert.Equal(AlertResultObject.AlertType.Account, fired[0].Type);
            // Removing every rule and the handler leaves AlertManage empty for TraderTests, which
            // shares it.
            alerts.RemoveAccountConfig(4);
            alerts.RemoveAccountConfig(14);
            alerts.RemovePriceConfig(1);
            alerts.RemovePriceConfig(2);
            alerts.RemovePriceConfig(3);
            Assert.Empty(alerts.GetPriceConfigList());
            alerts.OnAlertResult = null;
        }
    }
}
