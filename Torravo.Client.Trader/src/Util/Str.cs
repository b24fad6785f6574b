/*
 * Fixed prompt texts for the views: message-box captions and warnings, and the labelled prefixes
 * of an order listing. Remind is the caption that LorvanorException.Assert shows.
 */
namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 界面提示文字
    /// </summary>
    public static class Str
    {
        /// <summary>
        /// These are static readonly rather than const, so code in another assembly reads the value
        /// at run time and does not need a rebuild when a text changes.
        /// </summary>
        public static readonly string Remind = "提醒";
        public static readonly string AlertContent = "预警：";
        public static readonly string AlertTypeIsNull = "请先选择预警类型";
        public static readonly string AlertIdIsNull = "请先选择一条预警";
        public static readonly string AlertIsNoEdit = "已触发的预警不允许编辑";
        /// <summary>
        /// Despite its name, the text says that a triggered alert cannot be deleted.
        /// </summary>
        public static readonly string AlertIsEditErr = "已触发的预警不允许删除";
        public static readonly string OutOfTradingTime = "当前为非交易时间";
        public static readonly string ProductIsNullTips = "请先选择产品";
        public static readonly string JC_InstrumentCodeIsInvalid = "产品代码无效";
        public static readonly string JC_HandNumberIsInvalid = "请输入正确的手数";
        public static readonly string PlaceOrderSucc = "下单成功";
        /// <summary>
        /// Same text as PlaceOrderSucc.
        /// </summary>
        public static readonly string PlaceOrderObjectResult_Success = "下单成功";
        public static readonly string PlaceOrderObjectResult_PlacePending = "委托已提交，等待成交";
        public static readonly string ErrorPlaceOrderObject = "下单结果有误";
        public static readonly string CandidateTraceErr = "追单失败";
        public static readonly string CandidateByErr = "追单菜单出错：";
        public static readonly string ChoiceMaxNumber = "选择的委托单超过可追单数量";
        public static readonly string ReCall = "追单";
        public static readonly string OrderCancelConfirm = "确定撤销以下委托单吗？";
        /// <summary>
        /// Each of these labels ends with a full-width colon and is followed by the value.
        /// </summary>
        public static readonly string SessionId = "委托单号：";
        public static readonly string LimitQuoteTime = "委托时间：";
        public static readonly string StockSymbol = "产品：";
        public static readonly string Direction = "方向：";
        public static readonly string Quantity = "数量：";
        public static readonly string Price = "价格：";
        public static readonly string Buy = "买入";
        public static readonly string Sell = "卖出";
        /// <summary>
        /// The two texts describe one date-range rule from the start side and from the end side.
        /// </summary>
        public static readonly string StartDateWrongWords = "开始日期不能晚于结束日期";
        public static readonly string EndDateWrongWords = "结束日期不能早于开始日期";
    }
}
