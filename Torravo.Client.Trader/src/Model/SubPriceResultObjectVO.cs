/*
 * Builds a display copy of a subscribed price record. ObjectTransform takes a SubPriceResultObject
 * and copies its descriptive, limit and color fields across unchanged. It passes the price-like
 * fields through Util.Common helpers so they end up as strings. The instrument's DecimalNum sets
 * the precision argument for every price and for the change amount, so it is stored on the new
 * object before any formatting call reads it. The source object is never assigned to here, and
 * each call returns a fresh instance.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// Rates, quantities, spreads and the multiplier keep the source's numeric types, while the
    /// prices and changes are strings holding the helpers' output.
    /// </summary>
    public class SubPriceResultObjectVO
    {
        /// <summary>
        /// 最新买入价
        /// </summary>
        public string Buy { get; set; }

        /// <summary>
        /// 最新买入价Color
        /// </summary>
        public SubPriceResultObject.PriceColor BuyColor { get; set; }

        /// <summary>
        /// 价格涨跌额
        /// </summary>
        public string ChangeNum { get; set; }

        /// <summary>
        /// 价格涨跌幅
        /// </summary>
        public string ChangeRate { get; set; }

        /// <summary>
        /// 收盘价
        /// </summary>
        public string ClosePrice { get; set; }
        
        /// <summary>
        /// 币种
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// 延时比率
        /// </summary>
        public float DelayRate { get; set; }

        /// <summary>
        /// 最高价
        /// </summary>
        public string High { get; set; }

        /// <summary>
        /// 最低价
        /// </summary>
        public string Low { get; set; }

        /// <summary>
        /// 保证金比率
        /// </summary>
        public float MarginRate { get; set; }

        /// <summary>
        /// 市场
        /// </summary>
        public string Market { get; set; }

        /// <summary>
        /// 最大持有数量
        /// </summary>
        public int MaxHoldQty { get; set; }

        /// <summary>
        /// 最大委托数量
        /// </summary>
        public int MaxQty { get; set; }

        /// <summary>
        /// 最小价格差
        /// </summary>
        public float MinPriceSpread { get; set; }

        /// <summary>
        /// 乘数
        /// </summary>
        public int Multiplier { get; set; }

        /// <summary>
        /// 中文名称
        /// </summary>
        public string NameCN { get; set; }

        /// <summary>
        /// 英文名称
        /// </summary>
        public string NameEN { get; set; }

        /// <summary>
        /// 买卖差价
        /// </summary>
        public float PriceSpread { get; set; }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalNum { get; set; }
        
        /// <summary>
        /// 最新卖出价
        /// </summary>
        public string Sell { get; set; }

        /// <summary>
        /// 最新卖出价Color
        /// </summary>
        public SubPriceResultObject.PriceColor SellColor { get; set; }

        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockSymbol { get; set; }

        /// <summary>
        /// 行情日期
        /// </summary>
        public string UpdateDate { get; set; }

        /// <summary>
        /// 行情时间
        /// </summary>
        public string UpdateTime { get; set; }


        /// <summary>
        /// Fills and returns a new instance rather than this one, so the object it is called on is
        /// neither read nor changed, and even a default-constructed instance can serve as the
        /// caller. A null argument makes the first property read throw NullReferenceException.
        /// </summary>
        public SubPriceResultObjectVO ObjectTransform(SubPriceResultObject subPriceResultData)
        {
            SubPriceResultObjectVO subPriceResultObjectVO = new SubPriceResultObjectVO();
            subPriceResultObjectVO.BuyColor = subPriceResultData.BuyColor;
            subPriceResultObjectVO.Currency = subPriceResultData.Currency;
            subPriceResultObjectVO.DelayRate = subPriceResultData.DelayRate;
            subPriceResultObjectVO.MarginRate = subPriceResultData.MarginRate;
            subPriceResultObjectVO.Market = subPriceResultData.Market;
            subPriceResultObjectVO.MaxHoldQty = subPriceResultData.MaxHoldQty;
            subPriceResultObjectVO.MaxQty = subPriceResultData.MaxQty;
            subPriceResultObjectVO.MinPriceSpread = subPriceResultData.MinPriceSpread;
            subPriceResultObjectVO.Multiplier = subPriceResultData.Multiplier;
            subPriceResultObjectVO.NameCN = subPriceResultData.NameCN;
            subPriceResultObjectVO.NameEN = subPriceResultData.NameEN;
            subPriceResultObjectVO.PriceSpread = subPriceResultData.PriceSpread;
            subPriceResultObjectVO.SellColor = subPriceResultData.SellColor;
            subPriceResultObjectVO.StockSymbol = subPriceResultData.StockSymbol;
            subPriceResultObjectVO.UpdateDate = subPriceResultData.UpdateDate;
            subPriceResultObjectVO.UpdateTime = subPriceResultData.UpdateTime;
            // This copy must come before the formatting lines below, since they read DecimalNum
            // from the new object. Placed after them, they would all receive 0, the int default.
            subPriceResultObjectVO.DecimalNum = subPriceResultData.DecimalNum;
            // Buy, Sell, High, Low and ClosePrice all go through the same helper with the
            // instrument's DecimalNum. For example, an instrument with DecimalNum 3 passes 3 as
            // the second argument for all five.
            subPriceResultObjectVO.Buy = Util.Common.FormatToPrice(subPriceResultData.Buy, subPriceResultObjectVO.DecimalNum);
            subPriceResultObjectVO.Sell = Util.Common.FormatToPrice(subPriceResultData.Sell, subPriceResultObjectVO.DecimalNum);
            subPriceResultObjectVO.High = Util.Common.FormatToPrice(subPriceResultData.High, subPriceResultObjectVO.DecimalNum);
            subPriceResultObjectVO.Low = Util.Common.FormatToPrice(subPriceResultData.Low, subPriceResultObjectVO.DecimalNum);
            // The change amount passes false with the instrument's DecimalNum. The change rate on
            // the next line passes true with a fixed 2, so its precision does not follow the
            // instrument.
            subPriceResultObjectVO.ChangeNum = Util.Common.FormatNumberOrRange(subPriceResultData.ChangeNum, false, subPriceResultObjectVO.DecimalNum);
            subPriceResultObjectVO.ChangeRate = Util.Common.FormatNumberOrRange(subPriceResultData.ChangeRate, true, 2);
            subPriceResultObjectVO.ClosePrice = Util.Common.FormatToPrice(subPriceResultData.ClosePrice, subPriceResultObjectVO.DecimalNum);
            return subPriceResultObjectVO;
        }
    }
}
