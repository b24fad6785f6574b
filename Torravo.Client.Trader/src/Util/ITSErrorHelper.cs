/*
 * Maps ITS service error codes to user-facing messages in Chinese. Codes in the 110s cover
 * commands, authentication, the cipher key and device or address identifiers. The 120s cover the
 * account, the day count and password checks. The 130s cover missing records, settlement notices,
 * session expiry and query failures. Any code not listed gets a generic unknown-error text with
 * the number appended, so the method always returns a message.
 */
namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 功能：ITS服务错误代码处理
    /// </summary>
    public class ITSErrorHelper
    {
        /// <summary>
        /// 功能：取错误描述
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static string GetMessage(int errorCode)
        {
            // The null start value is always replaced, because every case, including the default,
            // assigns a message.
            string message = null;
            switch (errorCode)
            {
                case 110:
                    message = "无效命令";
                    break;
                case 111:
                    message = "ITS命令无效";
                    break;
                case 112:
                    message = "需要验证用户";
                    break;
                case 113:
                    message = "Cipher key未初始化";
                    break;
                case 114:
                    message = "ITS授权验证重复";
                    break;
                case 115:
                    message = "Device ID无效";
                    break;
                case 116:
                    message = "Address ID无效";
                    break;
                case 120:
                    message = "Account ID无效";
                    break;
                case 121:
                    message = "指定的天数无效";
                    break;
                case 122:
                    message = "Cipher Key错误";
                    break;
                case 123:
                    message = "交易密码验证失败";
                    break;
                case 124:
                    message = "资金密码验证失败";
                    break;
                case 130:
                    message = "未查询到记录";
                    break;
                case 131:
                    message = "结算通知失败";
                    break;
                case 132:
                    message = "Session过期";
                    break;
                case 133:
                    message = "未找到定制查询记录";
                    break;
                case 134:
                    message = "查询错误";
                    break;
                // Codes 134 and 135 return the same text, so a caller cannot tell them apart from
                // the message alone.
                case 135:
                    message = "查询错误";
                    break;
                default:
                    // For example, code 999 yields the unknown-error text followed by "999".
                    message = "ITS未知错误，代码：" + errorCode;
                    break;
            }
            return message;
        }
    }
}
