/*
 * Turns a pair of numeric codes from an order reply into a Chinese message for the user.
 * GetMessage switches on the top-level errorCode to a private helper for that code, and the helper
 * switches on MinimErrorCode to pick the text. The methods are all static and keep no state.
 * Whenever no helper matches, or the helper has no case for the sub-code, the null result is
 * replaced by a generic unknown-error text showing both numbers, so GetMessage never returns null
 * or empty.
 */
using System;
using System.Windows;
using Torravo.Client.Trader;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Util
{
    public class OrderErrorHelper
    {
        /// <summary>
        /// Two-level lookup: errorCode picks a helper, and MinimErrorCode must then match a case
        /// inside that helper. Example: (-5, -51001) goes to GetMessage__5 and returns 持仓手数不足，无法平仓.
        /// The handled top-level codes are 1, -1 through -22 except -13 and -15, and -37; any other
        /// errorCode, such as -13 or 0, skips the switch and gets the fallback.
        /// </summary>
        public static string GetMessage(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (errorCode)
            {
                case 1:
                    msg = GetMessage_1(errorCode, MinimErrorCode);
                    break;

                case -1:
                    msg = GetMessage__1(errorCode, MinimErrorCode);
                    break;

                case -2:
                    msg = GetMessage__2(errorCode, MinimErrorCode);
                    break;

                case -3:
                    msg = GetMessage__3(errorCode, MinimErrorCode);
                    break;

                case -4:
                    msg = GetMessage__4(errorCode, MinimErrorCode);
                    break;

                case -5:
                    msg = GetMessage__5(errorCode, MinimErrorCode);
                    break;

                case -6:
                    msg = GetMessage__6(errorCode, MinimErrorCode);
                    break;

                case -7:
                    msg = GetMessage__7(errorCode, MinimErrorCode);
                    break;

                case -8:
                    msg = GetMessage__8(errorCode, MinimErrorCode);
                    break;

                case -9:
                    msg = GetMessage__9(errorCode, MinimErrorCode);
                    break;

                case -10:
                    msg = GetMessage__10(errorCode, MinimErrorCode);
                    break;

                case -11:
                    msg = GetMessage__11(errorCode, MinimErrorCode);
                    break;

                case -12:
                    msg = GetMessage__12(errorCode, MinimErrorCode);
                    break;

                case -14:
                    msg = GetMessage__14(errorCode, MinimErrorCode);
                    break;

                case -16:
                    msg = GetMessage__16(errorCode, MinimErrorCode);
                    break;

                case -17:
                    msg = GetMessage__17(errorCode, MinimErrorCode);
                    break;

                case -18:
                    msg = GetMessage__18(errorCode, MinimErrorCode);
                    break;

                case -19:
                    msg = GetMessage__19(errorCode, MinimErrorCode);
                    break;

                case -20:
                    msg = GetMessage__20(errorCode, MinimErrorCode);
                    break;

                case -21:
                    msg = GetMessage__21(errorCode, MinimErrorCode);
                    break;

                case -22:
                    msg = GetMessage__22(errorCode, MinimErrorCode);
                    break;
                case -37:
                    msg = GetMessage__37(errorCode, MinimErrorCode);
                    break;
            }

            // A sub-code filed under the wrong top-level code also ends up here. For example, (-5,
            // -40000) reaches GetMessage__5, matches no case, and yields 未知错误：代码-5,-40000.
            if (String.IsNullOrEmpty(msg))
            {
                msg = String.Format("未知错误：代码{0},{1}", errorCode, MinimErrorCode);
            }
            return msg;
        }

        #region GetMessageXX
        
        /// <summary>
        /// Top-level code 1 is the only positive code handled, and its one sub-code, 10000, reports
        /// a lot count that is not a whole number.
        /// </summary>
        private static string GetMessage_1(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case 10000:
                    msg = "委托手数不是整数";
                    break;

            }
            return msg;
        }

        private static string GetMessage__1(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -10001:
                    msg = "未指定账户";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Covers a missing buy/sell side (-20000) and an invalid order type when closing (-20001).
        /// </summary>
        private static string GetMessage__2(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -20000:
                    msg = "请指定委托类型：买入或卖出";
                    break;

                case -20001:
                    msg = "交易单类型无效：平仓只能下平仓单";
                    break;

            }
            return msg;
        }

        /// <summary>
        /// Compare -19 with -190000, which returns a similar invalid-product text under a different
        /// code pair.
        /// </summary>
        private static string GetMessage__3(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -30000:
                    msg = "产品代码错误";
                    break;
            }
            return msg;
        }
        
        private static string GetMessage__4(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -40000:
                    msg = "未输入委托手数";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Several sub-codes share one text: -50001, -50003 and -50004 all return 持仓手数不足, which -37
        /// with -370001 also returns, so the message alone does not identify the code pair.
        /// </summary>
        private static string GetMessage__5(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -51006:
                    msg = "委托数量达到最大数量限制";
                    break;

                case -51001:
                    msg = "持仓手数不足，无法平仓";
                    break;

                case -50001:
                    msg = "持仓手数不足";
                    break;

                case -50002:
                    msg = "平仓手数不足";
                    break;

                case -50003:
                    msg = "持仓手数不足";
                    break;

                case -50004:
                    msg = "持仓手数不足";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// -60002 and -60004 share one case label. -61002 has a case but sets no text, so
        /// GetMessage returns the unknown-error string for (-6, -61002).
        /// </summary>
        private static string GetMessage__6(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -60001:
                    msg = "竞价盘保证金不能计算";
                    break;

                case -60002:
                case -60004:
                    msg = "交易限额不足";
                    break;

                case -60003:
                    msg = "不能从银行账户";
                    break;

                case -61001:
                    msg = "可用保证金不足，无法下单";
                    break;

                case -61002:
                    break;

                case -61003:
                    msg = "可出金金额不足，不能出金";
                    break;
            }
            return msg;
        }

        private static string GetMessage__7(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {             
                case -70000:
                    msg = "委托价格无效";
                    break;

                case -70001:
                    msg = "交易单价格无效";
                    break;

            }
            return msg;
        }

        /// <summary>
        /// Sub-codes -80001 to -80005 all give the same price-too-far-from-market text, and -80006
        /// and -80007 have no case, so they fall back to the unknown-error text. -80008 and -80009
        /// tell the user to lower or raise the price.
        /// </summary>
        private static string GetMessage__8(int errorCode, int MinimErrorCode)
        {            
            string msg = null;
            switch (MinimErrorCode)
            {
                case -80001:
                    msg = "价格离市价太远";
                    break;

                case -80002:
                    msg = "价格离市价太远";
                    break;

                case -80003:
                    msg = "价格离市价太远";
                    break;

                case -80004:
                    msg = "价格离市价太远";
                    break;

                case -80005:
                    msg = "价格离市价太远";
                    break;

                case -80008:
                    msg = "价格无效，需要减小价格";
                    break;

                case -80009:
                    msg = "价格无效，需要加大价格";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// -90001 and -90002 share the invalid-lot-count text, and -90003 and -90004 share the
        /// too-many-lots text. -90005 is for a missing open/close flag and -90006 for going over
        /// the maximum lot limit.
        /// </summary>
        private static string GetMessage__9(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -90001:
                    msg = "委托的手数无效";
                    break;

                case -90002:
                    msg = "委托的手数无效";
                    break;

                case -90003:
                    msg = "委托的手数过多";
                    break;

                case -90004:
                    msg = "委托的手数过多";
                    break;

                case -90005:
                    msg = "没有开仓或平仓标志";
                    break;

                case -90006:
                    msg = "超过最大手数限制";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Reports that the order could not be saved (-100001) or the trade could not be registered
        /// (-100002).
        /// </summary>
        private static string GetMessage__10(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -100001:
                    msg = "无法保存委托";
                    break;

                case -100002:
                    msg = "无法登记交易";
                    break;

            }
            return msg;
        }

        /// <summary>
        /// The largest group: -110001 to -110005 share an invalid-account text and -110007 and
        /// -110008 a cannot-trade text, both pointing the user to customer service. The remaining
        /// sub-codes cover approval rights, an earlier change still pending, limits, and changes or
        /// cancellations only customer service can make. -110014 returns the same 交易限额不足 text as -6
        /// with -60002 or -60004.
        /// </summary>
        private static string GetMessage__11(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -110001:
                    msg = "交易账户无效，请联系客服";
                    break;

                case -110002:
                    msg = "交易账户无效，请联系客服";
                    break;
                
                case -110003:
                    msg = "交易账户无效，请联系客服";
                    break;
                
                case -110004:
                    msg = "交易账户无效，请联系客服";
                    break;
                
                case -110005:
                    msg = "交易账户无效，请联系客服";
                    break;
                
                case -110006:
                    msg = "委托超过比率";
                    break;
                
                case -110007:
	                msg = "交易账户无法买卖，请联系客服";
	                break;

                case -110008:
	                msg = "交易账户无法买卖，请联系客服";
	                break;

                case -110009:
	                msg = "审批权限不足";
	                break;

                case -110010:
	                msg = "单笔交易审批权限不足";
	                break;

                case -110011:
                    msg = "前一个修改或取消的委托单还是等待，请联系客服重置";
                    break;

                case -110012:
                    msg = "不能更改待委托订单";
                    break;

                case -110013:
                    msg = "交易委托无响应";
                    break;

                case -110014:	
                    msg = "交易限额不足";	
                    break;

                case -110015:
                    msg = "委托手数超过限制";
                    break;

                case -110016:
                    msg = "请联系客服修改此委托";
                    break;

                case -110017:
                    msg = "请联系客服撤销此委托";
                    break;

            }
            return msg;
        }

        private static string GetMessage__12(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                //交易委托未送达交易所
    			case -120000:
    				msg = "交易委托未送达交易所";
    				break;
            }

            return msg;

        }

        private static string GetMessage__14(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
    			case -140000:
    				msg = "无效的交易所";
    				break;
            }
                
	        return msg;
        }

        private static string GetMessage__16(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -160000:
                    msg = "不能更改委托，请联系客服";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The three sub-codes report the stop-loss price as above (-170001), equal to (-170002) or
        /// below (-170003) the limit price.
        /// </summary>
        private static string GetMessage__17(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -170001:
                    msg = "止损价高于限价";
                    break;

                case -170002:
                    msg = "止损价已经等于限价";
                    break;

                case -170003:
                    msg = "止损价低于限价";
                    break;
            }
            return msg;
        }

        private static string GetMessage__18(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -180001:
                    msg = "委托金额超过交易限制";
                    break;
            }
            return msg;
        }

        private static string GetMessage__19(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                //"产品代码无效"
                case -190000:
	                msg = "产品代码无效";
	                break;
            }
            return msg;
        }

        /// <summary>
        /// Reports a quantity of zero, a separate pair from -4 with -40000, which reports that no
        /// quantity was entered.
        /// </summary>
        private static string GetMessage__20(int errorCode, int MinimErrorCode)
        {
            string msg = null;
	        switch (MinimErrorCode)
            {
                case -200000:
	                msg = "委托数量为0";
	                break;
            }
            return msg;
        }

        private static string GetMessage__21(int errorCode, int MinimErrorCode)
        {
	        string msg = null;
            switch (MinimErrorCode)
            {
                //"账户无法卖出"
                case -210002:
	                msg = "账户无法卖出";
	                break;
            }
            return msg;
        }

        private static string GetMessage__22(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                // The space after the minus sign does not change the value; this label is -220001,
                // the market-closed case. -220002 reports the product closed and -220003 the
                // market not yet open.
                case - 220001:
	                msg = "交易市场已经关闭";	
	                break;
                case -220002:
	                msg = "交易品种已经关闭";
	                break;
                case -220003:
	                msg = "还未开市";
	                break;
            }
            return msg;
        }

        /// <summary>
        /// -370000 is a plain rejection; -370001 repeats the too-few-held-lots text also used under
        /// -5.
        /// </summary>
        private static string GetMessage__37(int errorCode, int MinimErrorCode)
        {
            string msg = null;
            switch (MinimErrorCode)
            {
                case -370000:
                    msg = "交易被拒绝";
                    break;

                case -370001:
                    msg = "持仓手数不足";
                    break;
            }
            return msg;
        }
        #endregion
    }
}
