/*
 * Turns the stored price and account alert rules into display rows for an alert list. The
 * constructor pushes the app config's PriceAlert and AccountAlert settings into the AlertManage
 * singleton and keeps the two config lists it hands back. DataProcess then walks those lists,
 * price rules first and account rules second, and builds one AlertResultObjectVO per rule with
 * readable type, target, condition, way and time-window text. The raw codes (BuySell,
 * Condition1/2, Value1/2, Condition) are copied next to the text. AlertId, StockSymbol, AlertMsg
 * and AlertTime expose the same fields under the trading panel's names.
 */
using System;
using System.Collections.Generic;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 用于展示的预警配置信息
    /// </summary>
    public class AlertResultObjectVO
    {
        /// <summary>
        /// Filled by the constructor from AlertManage; DataProcess treats null or empty as no price
        /// rows.
        /// </summary>
        List<AlertPriceConfigObject> AlertPriceList;//═══════成交价预警配置信息
        /// <summary>
        /// Filled by the constructor from AlertManage; DataProcess treats null or empty as no
        /// account rows.
        /// </summary>
        List<AlertAccountConfigObject> AlertAccountList;//════账户预警配置信息

        /// <summary>
        /// Backs SeqId, RuleId and AlertId, so all three always show the same number.
        /// </summary>
        int iSeqId;                  //═════════════════════序号
        String sAlertType;            //════════════════════预警类型
        String sAlertObject;          //═════════════════════预警目标
        /// <summary>
        /// Built by DataProcess from the condition flags; stays null when neither Condition1 nor
        /// Condition2 is 1.
        /// </summary>
        String sAlertConditions;       //════════════════════预警条件
        /// <summary>
        /// Stays null when neither the pop flag nor the sound flag is 1.
        /// </summary>
        String sAlertWay;             //═════════════════════预警方式
        String sEffectiveTime;        //═════════════════════有效时间
        String sStatus;              //══════════════════════状态
        String sLastTime;            //══════════════════════最近预警时间
        int iFrequencySecond;        //═════════════════════预警频率-间隔时间
        int iFrequencyTimes;         //══════════════════════预警频率-次数
        String sMemo;                //══════════════════════说明
        //--------行情-----------
        int iBuySell;        //════════════════════买卖
        /// <summary>
        /// DataProcess adds the ≥ part to AlertConditions only when this is 1; other values are
        /// kept here but produce no text.
        /// </summary>
        int iCondition1;     //════════════════════条件1
        float fValue1;       //═════════════════════值1
        /// <summary>
        /// DataProcess adds the ≤ part to AlertConditions only when this is 1; other values are
        /// kept here but produce no text.
        /// </summary>
        int iCondition2;    // ═════════════════════条件2
        float fValue2;      //══════════════════════值2

        // -------账户-------------
        int iCondition;      //══════════════════════条件
        /// <summary>
        /// 构造函数-先加载配置文件中的预警配置信息，再从配置文件中读取预警配置信息
        /// </summary>
        public AlertResultObjectVO()
        {
            this.AlertPriceList = null;
            this.AlertAccountList = null;
            //先加载配置文件中的预警配置信息，再从配置文件中读取
            AlertManage.Instance().SetPriceConfig(AppInfo.Instance().AppConfig.PriceAlert);
            AlertManage.Instance().SetAccountConfig(AppInfo.Instance().AppConfig.AccountAlert);


            this.AlertPriceList = AlertManage.Instance().GetPriceConfigList();
            this.AlertAccountList = AlertManage.Instance().GetAccountConfigList();

        }

        /// <summary>
        /// Int32类型,序号
        /// </summary>
        public int SeqId
        {
            get { return iSeqId; }
            set { iSeqId = value; }
        }

        /// <summary>
        /// The alert rule of the row, its config SeqId
        /// </summary>
        public int RuleId
        {
            // Read-only; it returns the SeqId field, so setting SeqId changes it too.
            get { return iSeqId; }
        }

        /// <summary>
        /// string类型,预警类型
        /// </summary>
        public String AlertType
        {
            get { return sAlertType; }
            set { sAlertType = value; }
        }

        /// <summary>
        /// string类型,预警目标
        /// </summary>
        public String AlertObject
        {
            get { return sAlertObject; }
            set { sAlertObject = value; }
        }

        /// <summary>
        ///  string类型,预警条件
        /// </summary>
        public String AlertConditions
        {
            get { return sAlertConditions; }
            set { sAlertConditions = value; }
        }

        /// <summary>
        /// string类型,预警方式
        /// </summary>
        public String AlertWay
        {
            get { return sAlertWay; }
            set { sAlertWay = value; }
        }

        /// <summary>
        /// string类型,有效时间 HH:MM:SS--HH:MM:SS
        /// </summary>
        public String EffectiveTime
        {
            get { return sEffectiveTime; }
            set { sEffectiveTime = value; }
        }

        /// <summary>
        /// string类型,状态（运行中、等待中)
        /// </summary>
        public String Status
        {
            get { return sStatus; }
            set { sStatus = value; }
        }

        /// <summary>
        /// string类型,最近预警时间( 空、HH:MM:SS )
        /// </summary>
        public String LastTime
        {
            get { return sLastTime; }
            set { sLastTime = value; }
        }

        /// <summary>
        /// Int32类型,预警频率-间隔时间(秒）
        /// </summary>
        public int FrequencySecond
        {
            get { return iFrequencySecond; }
            set { iFrequencySecond = value; }
        }

        /// <summary>
        /// int类型,预警频率-次数
        /// </summary>
        public int FrequencyTimes
        {
            get { return iFrequencyTimes; }
            set { iFrequencyTimes = value; }
        }

        /// <summary>
        /// String类型,说明
        /// </summary>
        public String Memo
        {
            get { return sMemo; }
            set { sMemo = value;}
        }

        /// <summary>
        /// int类型,行情预警_买卖
        /// </summary>
        public int BuySell
        {
            get { return iBuySell; }
            set { iBuySell = value; }
        }

        /// <summary>
        /// int类型,行情预警_条件1
        /// </summary>
        public int Condition1
        {
            get { return iCondition1; }
            set { iCondition1 = value; }
        }

        /// <summary>
        /// float类型,行情预警_条件1值
        /// </summary>
        public float Value1
        {
            get { return fValue1; }
            set { fValue1 = value; }
        }

        /// <summary>
        /// int类型,行情预警_条件2
        /// </summary>
        public int Condition2
        {
            get { return iCondition2; }
            set { iCondition2 = value; }
        }

        /// <summary>
        /// float类型,行情预警_条件2值
        /// </summary>
        public float Value2
        {
            get { return fValue2; }
            set { fValue2 = value; }
        }

        /// <summary>
        /// int类型，账户预警_类型
        /// </summary>
        public int Condition
        {
            get { return iCondition; }
            set { iCondition = value; }
        }

        // The trading panel's names for the fields above.
        public String AlertId
        {
            // Text form of SeqId, e.g. 7 gives "7".
            get { return iSeqId.ToString(); }
        }
        public String StockSymbol
        {
            // For account rows DataProcess puts the user name in this field, so there it holds no
            // symbol.
            get { return sAlertObject; }
        }
        public String AlertMsg
        {
            get { return sAlertConditions; }
        }
        public String AlertTime
        {
            // Null for every row built by DataProcess.
            get { return sLastTime; }
        }

        
        /// <summary>
        /// List<AlertResultObjectVO>类型，处理预警配置信息
        /// </summary>
        public List<AlertResultObjectVO> DataProcess( )
        {
            // One row per rule, price rules first, then account rules; the result is empty when
            // both lists are null or empty.
            List<AlertResultObjectVO> oData = new List<AlertResultObjectVO>();
            AlertResultObjectVO oRow = null;
            
            // Null and empty lists both skip the loop, so a missing config gives no rows rather
            // than an exception.
            if (this.AlertPriceList!= null && this.AlertPriceList.Count > 0)
            {

                for (int i = 0; i < this.AlertPriceList.Count; i++)
                {
                    // Each row is a new instance, so it runs the constructor and sets and reads
                    // both alert configs again before its fields are filled.
                    oRow = new AlertResultObjectVO();

                    oRow.SeqId = this.AlertPriceList[i].SeqId;
                    oRow.AlertType = "行情预警";
                    oRow.AlertObject = this.AlertPriceList[i].Symbol;
                    oRow.FrequencySecond = this.AlertPriceList[i].FrequencySecond;
                    oRow.FrequencyTimes = this.AlertPriceList[i].FrequencyTimes;
                    oRow.Memo = this.AlertPriceList[i].Memo;
                    // BuySell 1 gives the 买入价 label and 2 gives 卖出价; any other value leaves the
                    // label empty, so the condition reads like "≥10.5".
                    String sBuySell = string.Empty;
                    if (this.AlertPriceList[i].BuySell == 1)
                    {
                        sBuySell = "买入价";
                    }
                    else if (this.AlertPriceList[i].BuySell == 2)
                    {
                        sBuySell = "卖出价";
                    }
                    oRow.BuySell = this.AlertPriceList[i].BuySell;
                    oRow.Condition1 = this.AlertPriceList[i].Condition1;
                    oRow.Value1 = this.AlertPriceList[i].Value1;
                    oRow.Condition2 = this.AlertPriceList[i].Condition2;
                    oRow.Value2 = this.AlertPriceList[i].Value2;
                    // Each test that is on becomes one text part. Example: BuySell 1, Condition1 1
                    // with Value1 10.5, Condition2 1 with Value2 9 gives "买入价≥10.5、买入价≤9"; with
                    // only Condition2 on it gives "买入价≤9".
                    if (this.AlertPriceList[i].Condition1 == 1)
                    {
                        oRow.AlertConditions = sBuySell + "≥" + this.AlertPriceList[i].Value1;
                    }
                    if (this.AlertPriceList[i].Condition2 == 1)
                    {
                        // The 、 separator is added only when the ≥ part is already there, so a
                        // lone ≤ part starts the text.
                        if (!string.IsNullOrEmpty(oRow.AlertConditions))
                        {
                            oRow.AlertConditions += "、";
                        }
                        oRow.AlertConditions += sBuySell + "≤" + this.AlertPriceList[i].Value2;
                    }
                    // Pop alone gives "信息", sound alone "声音", both "信息、声音"; neither leaves
                    // AlertWay null.
                    if (this.AlertPriceList[i].AlertPop == 1)
                    {
                        oRow.AlertWay = "信息";
                    }
                    if (this.AlertPriceList[i].AlertSound == 1)
                    {
                        if (string.IsNullOrEmpty(oRow.AlertWay))
                        {
                            oRow.AlertWay = "声音";
                        }
                        else
                        {
                            oRow.AlertWay += "、声音";
                        }
                    }
                    // Shown as start--end in 24-hour time, e.g. 09:30:00--15:00:00.
                    oRow.EffectiveTime = this.AlertPriceList[i].StartTime.ToString("HH:mm:ss") + "--" + this.AlertPriceList[i].EndTime.ToString("HH:mm:ss");
                    // Every row starts as 运行中 with no last alert time.
                    oRow.Status = "运行中";
                    oRow.LastTime = null;
                    oData.Add(oRow);
                }
            }
            if (this.AlertAccountList != null && this.AlertAccountList.Count > 0)
            {

                for (int i = 0; i < this.AlertAccountList.Count; i++)
                {
                    oRow = new AlertResultObjectVO();

                    oRow.SeqId = this.AlertAccountList[i].SeqId;
                    oRow.AlertType = "风险预警";
                    // Account rules carry no symbol, so the target is the configured user name,
                    // the same for every account row.
                    oRow.AlertObject = AppInfo.Instance().AppConfig.Username;
                    oRow.FrequencySecond = this.AlertAccountList[i].FrequencySecond;
                    oRow.FrequencyTimes = this.AlertAccountList[i].FrequencyTimes;
                    oRow.Memo = this.AlertAccountList[i].Memo;

                    // Type 1, 2 and 3 pick the label; any other Type leaves it empty.
                    String sTypeName = string.Empty;
                    if (this.AlertAccountList[i].Type == 1)
                    {
                        sTypeName = "风险率";
                    }
                    else if (this.AlertAccountList[i].Type == 2)
                    {
                        sTypeName = "当前权益";
                    }
                    else if (this.AlertAccountList[i].Type == 3)
                    {
                        sTypeName = "盈亏";
                    }
                    // BuySell is not set for account rows and stays 0; the account Type goes into
                    // Condition instead.
                    oRow.Condition1 = this.AlertAccountList[i].Condition1;
                    oRow.Value1 = this.AlertAccountList[i].Value1;
                    oRow.Condition2 = this.AlertAccountList[i].Condition2;
                    oRow.Value2 = this.AlertAccountList[i].Value2;
                    oRow.Condition = this.AlertAccountList[i].Type;

                    // Type 1 values get a % suffix, e.g. Value1 80 gives "风险率≥80%"; types 2 and 3
                    // get none, e.g. "盈亏≥500".
                    if (this.AlertAccountList[i].Condition1 == 1)
                    {
                        if (this.AlertAccountList[i].Type == 1)
                        {
                            oRow.AlertConditions = sTypeName + "≥" + this.AlertAccountList[i].Value1 + "%";
                        }
                        else
                        {
                            oRow.AlertConditions = sTypeName + "≥" + this.AlertAccountList[i].Value1;
                        }
                    }
                    // Joined with 、 as for price rows: Type 1 with both tests on, Value1 80 and
                    // Value2 20, gives "风险率≥80%、风险率≤20%".
                    if (this.AlertAccountList[i].Condition2 == 1)
                    {
                        if (!string.IsNullOrEmpty(oRow.AlertConditions))
                        {
                            oRow.AlertConditions += "、";
                        }
                        if (this.AlertAccountList[i].Type == 1)
                        {
                            oRow.AlertConditions += sTypeName + "≤" + this.AlertAccountList[i].Value2 + "%";
                        }
                        else
                        {
                            oRow.AlertConditions += sTypeName + "≤" + this.AlertAccountList[i].Value2;
                        }
                    }
                    // Built from the pop and sound flags in the same way as the price rows'
                    // AlertWay.
                    if (this.AlertAccountList[i].AlertPop == 1)
                    {
                        oRow.AlertWay = "信息";
                    }
                    if (this.AlertAccountList[i].AlertSound == 1)
                    {
                        if (string.IsNullOrEmpty(oRow.AlertWay))
                        {
                            oRow.AlertWay = "声音";
                        }
                        else
                        {
                            oRow.AlertWay += "、声音";
                        }
                    }
                    oRow.EffectiveTime = this.AlertAccountList[i].StartTime.ToString("HH:mm:ss") + "--" + this.AlertAccountList[i].EndTime.ToString("HH:mm:ss");
                    oRow.Status = "运行中";
                    oRow.LastTime = null;
                    oData.Add(oRow);

                }
            }
            // Each call returns a new list; the rows are not stored on this instance.
            return oData;
        }

    }
}
