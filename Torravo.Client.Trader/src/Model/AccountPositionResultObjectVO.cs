/*
 * Turns a list of position records into display rows, one per held side of each product: a short
 * row when ShortPosition is positive and a long row when LongPosition is positive, short first, in
 * input order. Each row takes its quantities from the record and its prices from the shared
 * PriceList quote for the symbol, then gets its floating profit from PriceHelper.CalcFloatPL. Rows
 * collect in this instance's lResult list, which DataProcess returns and never clears, so a second
 * call on the same instance appends its rows after the first batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Model
{
    public class AccountPositionResultObjectVO
    {
        /// <summary>
        /// Owned by this instance and returned as is, so the caller holds the same list object that
        /// later DataProcess calls keep appending to.
        /// </summary>
        private List<AccountPositionResultObjectVO> lResult = new List<AccountPositionResultObjectVO>();

        public int AccountId { get; set; }
        public string Product { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string Name { get; set; }
        public string Direction { get; set; }
        public int TotalHoldings { get; set; }
        public int PositionNumber { get; set; }
        public int NumberPositions { get; set; }
        public int CanLiquidated { get; set; }
        public object PresentPrice { get; set; }
        public object AvgPrice { get; set; }
        public object FloatingProfit { get; set; }

        /// <summary>
        /// Row key, product and direction: one row per side of a product.
        /// </summary>
        public string Unique { get; set; }
        public object Code { get; set; }
        public object AccountType { get; set; }
        public object HoldingAmount { get; set; }
        public object ProfitLossRate { get; set; }
        public object ProfitLossRates { get; set; }
        public object MarketValue { get; set; }

        /// <summary>
        /// The names a row update copies for the closable quantity, the floating profit and the
        /// present price.
        /// </summary>
        public int AbleOpenQty { get { return CanLiquidated; } set { CanLiquidated = value; } }
        public object ProfitLoss { get { return FloatingProfit; } set { FloatingProfit = value; } }
        public object CurrentPrice { get { return PresentPrice; } set { PresentPrice = value; } }
        public object Error { get; set; }
        public object TotalHoldingsFlight { get; set; }

        public List<AccountPositionResultObjectVO> DataProcess(List<AccountPositionResultObject> lstModel)
        {
            // A running row number, not an account id: it rises before each row, so rows are
            // numbered 1, 2, 3 across both sides, e.g. a record with both sides yields n for short
            // and n+1 for long.
            int accountId = 0;
            AccountPositionResultObjectVO row = null;
            SubPriceResultObject spModel = null;
            float floatingProfit;

            // Null or empty input returns null rather than an empty list and leaves lResult as it
            // was.
            if (lstModel == null || lstModel.Count <= 0)
            {
                return null;
            }

            floatingProfit = 0;
            for (int i = 0; i < lstModel.Count; i++)
            {
                if (lstModel[i].ShortPosition > 0)
                {
                    //持仓总量
                    accountId++;
                    row = new AccountPositionResultObjectVO();
                    row.AccountId = accountId;
                    row.Product = lstModel[i].Symbol;
                    row.Direction = "卖出";
                    row.Unique = row.Product + row.Direction;
                    row.TotalHoldings = lstModel[i].ShortPosition;
                    row.PositionNumber = lstModel[i].TodayOpenShortQty;

                    // Example: start of day 10, current 6, opened today 2 gives 10 - 6 + 2 = 6.
                    row.NumberPositions = lstModel[i].BODShortPosition - lstModel[i].ShortPosition + lstModel[i].TodayOpenShortQty;
                    row.CanLiquidated = lstModel[i].ShortPosition;
                    spModel = PriceList.Instance().GetPrice(lstModel[i].Symbol);
                    // A short row is priced at the quote's Buy side with the quote's decimal
                    // count; without a quote it holds the string "0".
                    row.PresentPrice = spModel == null ? "0" : Util.Common.FormatToPrice(spModel.Buy, spModel.DecimalNum);
                    row.AvgPrice = Util.Common.FormatToPrice(lstModel[i].ShortAvgPrice, 2);
                    // The formatted AvgPrice is parsed back to a float, so the profit uses the
                    // formatted average, and both quote sides are passed as 0 when no quote
                    // exists.
                    floatingProfit = PriceHelper.CalcFloatPL(lstModel[i].Symbol, EBuySell.Sell, row.TotalHoldings, float.Parse(row.AvgPrice.ToString()), (spModel==null?0:spModel.Buy), (spModel == null ? 0 : spModel.Sell));

                    row.FloatingProfit = Util.Common.FormatToData(floatingProfit);

                    // Name stays null when no quote exists for the symbol.
                    row.Name = spModel == null ? null : spModel.NameCN;
                    lResult.Add(row);
                }

                if (lstModel[i].LongPosition > 0)
                {
                    //持仓总量
                    accountId++;
                    row = new AccountPositionResultObjectVO();
                    row.AccountId = accountId;
                    row.Product = lstModel[i].Symbol;
                    row.Direction = "买入";
                    row.Unique = row.Product + row.Direction;
                    row.TotalHoldings = lstModel[i].LongPosition;
                    row.PositionNumber = lstModel[i].TodayOpenLongQty;

                    row.NumberPositions = lstModel[i].BODLongPosition - lstModel[i].LongPosition + lstModel[i].TodayOpenLongQty;
                    row.CanLiquidated = lstModel[i].LongPosition;
                    spModel = PriceList.Instance().GetPrice(lstModel[i].Symbol);
                    // A long row is priced at the quote's Sell side instead.
                    row.PresentPrice = spModel == null ? "0" : Util.Common.FormatToPrice(spModel.Sell, spModel == null ? 0 : spModel.DecimalNum);
                    row.AvgPrice = Util.Common.FormatToPrice(lstModel[i].LongAvgPrice, 2);
                    floatingProfit = PriceHelper.CalcFloatPL(lstModel[i].Symbol, EBuySell.Buy, row.TotalHoldings, float.Parse(row.AvgPrice.ToString()), (spModel == null ? 0 : spModel.Buy), (spModel == null ? 0 : spModel.Sell));

                    row.FloatingProfit = Util.Common.FormatToData(floatingProfit);

                    row.Name = spModel == null ? null : spModel.NameCN;
                    lResult.Add(row);
                }
            }

            return lResult;
        }
    }
}
