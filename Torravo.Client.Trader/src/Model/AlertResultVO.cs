/*
 * Builds one display row for an alert that has fired. DataProcess takes an AlertResultObject,
 * reads its PriceConfig or AccountConfig according to its Type, and returns a new AlertResultVO.
 * That row holds the type label, the condition text, the reported value, the time of day and a
 * Prompt code that packs the pop and sound flags. The instance DataProcess is called on is neither
 * read nor changed.
 */
using System;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Model
{
    public class AlertResultVO
    {
        int iSeqId;                 //═════序号
        String sType;               //════类型，（行情预警、风险预警）
        String sCondition;          //════条件
        float fValue;               //═════实时值
        String sUpdateTime;         //════更新时间
        /// <summary>
        /// DataProcess derives this from the AlertPop and AlertSound flags; it stays 0 when neither
        /// is 1.
        /// </summary>
        int iPrompt;                //══════提示类型，0-无_1-信息_2-声音_3-信息 声音
        
        public AlertResultVO()
        {

        }
        /// <summary>
        /// Int32类型，序号
        /// </summary>
        public int SeqId
        {
            get { return iSeqId; }
            set { iSeqId = value; }
        }

        /// <summary>
        /// String类型，预警类型
        /// </summary>
        public  String Type
        {
            get { return sType; }
            set { sType = value; }
        }

        /// <summary>
        /// String类型，预警条件
        /// </summary>
        public String Condition
        {
            get { return sCondition; }
            set { sCondition = value; }
        }


        /// <summary>
        /// float类型，预警实时值
        /// </summary>
        public float Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        /// <summary>
        /// String类型，更新时间( HH:MM:SS )
        /// </summary>
        public String UpdateTime
        {
            get { return sUpdateTime; }
            set { sUpdateTime = value; }
        }

        /// <summary>
        /// int类型，提示类型
        /// 0 无
        /// 1 信息
        /// 2 声音
        /// 3 信息 声音
        /// </summary>
        public int Prompt
        {
            get { return iPrompt; }
            set { iPrompt = value; }
        }

        /// <summary>
        /// The alert rule that fired, its config SeqId; SeqId itself is renumbered for the history list.
        /// </summary>
        public int RuleId { get; set; }

        /// <summary>
        /// 预警计时，随邮件或微信发送
        /// </summary>
        public String Timer { get; set; }

        /// <summary>
        /// "Y" when the alert is also sent by mail or by WeChat
        /// </summary>
        public String IsEmail { get; set; }
        /// <summary>
        /// Neither this nor IsEmail is set by DataProcess.
        /// </summary>
        public String IsWinXin { get; set; }

        /// <summary>
        /// 行情实时数据处理
        /// </summary>
        /// <param name="oAlertResult">行情实时数据结构体，AlertResultObject类型</param>
        public AlertResultVO DataProcess(AlertResultObject oAlertResult)
        {
            // Null input returns null, so callers must check the result.
            AlertResultVO oData = null;
            if (oAlertResult == null)
            {
                return null;
            }
            oData = new AlertResultVO();
            // The time of day is cut at the first dot to drop fractional seconds, e.g.
            // 09:31:05.1234567 becomes 09:31:05; a whole-second time has no dot and is kept as it
            // is.
            oData.UpdateTime = oAlertResult.UpdateTime.TimeOfDay.ToString().Split('.')[0];
            oData.Value = oAlertResult.Value;
            // Label codes match AlertResultObjectVO: BuySell 1 or 2 for price rules, Type 1, 2 or
            // 3 for account rules; other codes leave the label empty.
            String sLabel = string.Empty;
            // A Type that is neither Price nor Account skips both branches, so Type and Condition
            // stay null, SeqId, RuleId and Prompt stay 0, and only UpdateTime and Value are set.
            if (oAlertResult.Type == AlertResultObject.AlertType.Price)
            {
                oData.Type = "行情预警";
                oData.SeqId = oAlertResult.PriceConfig.SeqId;
                // RuleId gets the same config SeqId, so the two start equal.
                oData.RuleId = oData.SeqId;
                if (oAlertResult.PriceConfig.BuySell == 1)
                {
                    sLabel = "买入价";
                }
                else if (oAlertResult.PriceConfig.BuySell == 2)
                {
                    sLabel = "卖出价";
                }

                // Each part ends in three spaces with no 、 separator, e.g. both tests on with 10.5
                // and 9 give "买入价≥10.5   买入价≤9   "; when only the second test is on, null plus
                // text yields just that text.
                if (oAlertResult.PriceConfig.Condition1 == 1)
                {
                    oData.Condition = sLabel + "≥" + oAlertResult.PriceConfig.Value1 + "   ";
                }
                if (oAlertResult.PriceConfig.Condition2 == 1)
                {
                    oData.Condition =  oData.Condition + sLabel + "≤" + oAlertResult.PriceConfig.Value2 + "   ";
                }
                // Pop is checked before sound: pop only gives 1, sound only gives 2, and both give
                // 1 and then 3.
                if (oAlertResult.PriceConfig.AlertPop == 1)
                {
                    oData.Prompt = 1;
                }
                if (oAlertResult.PriceConfig.AlertSound == 1)
                {
                    if (oData.Prompt == 1)
                    {
                        oData.Prompt = 3;
                    }
                    else
                    {
                        oData.Prompt = 2;
                    }
                }
            }
            else if (oAlertResult.Type == AlertResultObject.AlertType.Account)
            {
                oData.Type = "风险预警";
                oData.SeqId = oAlertResult.AccountConfig.SeqId;
                oData.RuleId = oData.SeqId;
                if (oAlertResult.AccountConfig.Type == 1)
                {
                    sLabel = "风险率";
                }
                else if (oAlertResult.AccountConfig.Type == 2)
                {
                    sLabel = "当前权益";
                }
                else if (oAlertResult.AccountConfig.Type == 3)
                {
                    sLabel = "盈亏";
                }
                if (oAlertResult.AccountConfig.Condition1 == 1)
                {
                    // Type 1 values carry a % before the trailing spaces, e.g. "风险率≥80%   "; types
                    // 2 and 3 have no %.
                    if (oAlertResult.AccountConfig.Type == 1)
                    {
                        oData.Condition = sLabel + "≥" + oAlertResult.AccountConfig.Value1 + "%   ";
                    }
                    else
                    {
                        oData.Condition = sLabel + "≥" + oAlertResult.AccountConfig.Value1 + "   ";
                    }
                }
                if (oAlertResult.AccountConfig.Condition2 == 1)
                {

                    if (oAlertResult.AccountConfig.Type == 1)
                    {
                        oData.Condition = oData.Condition + sLabel + "≤" + oAlertResult.AccountConfig.Value2 + "%   ";
                    }
                    else
                    {
                        oData.Condition = oData.Condition + sLabel + "≤" + oAlertResult.AccountConfig.Value2 + "   ";
                    }
                }
                if (oAlertResult.AccountConfig.AlertPop == 1)
                {
                    oData.Prompt = 1;
                }
                if (oAlertResult.AccountConfig.AlertSound == 1)
                {
                    if (oData.Prompt == 1)
                    {
                        oData.Prompt = 3;
                    }
                    else
                    {
                        oData.Prompt = 2;
                    }
                }

            }
            // Timer, IsEmail and IsWinXin are not set here and stay null.
            return oData;
        }
    }
}
