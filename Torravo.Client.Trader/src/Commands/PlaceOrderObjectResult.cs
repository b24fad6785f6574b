/*
 * Carries a chase order's outcome; PlaceOrderForCUR sets ErrMessage only when Result is Failed.
 */
using Common.Enums;

namespace Torravo.Client.Trader.Commands
{
    /// <summary>
    /// 下单结果
    /// </summary>
    public class PlaceOrderObjectResult
    {
        public ResultType Result { get; set; }
        public string ErrMessage { get; set; }
    }
}
