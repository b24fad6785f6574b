/*
 * String constants shared across the trader client: version and config file name, skin names,
 * direction and order-type labels, and keys for tabs, toolbar, system and help menus, cash actions
 * and quotation modes. The sell and buy labels match the literals that
 * AccountPositionResultObjectVO.DataProcess writes into Direction rather than reading these
 * constants, so both must change together to stay equal.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Trader.Util
{
    public class ConstsTrader
    {
        public const string Version = "1.0.18";

        public const string AppConfigFilename = "config.xml";

        #region Skin

        /// <summary>
        /// Skin names are plain case-sensitive strings.
        /// </summary>
        public const string SKIN_BLACK = "Black";
        public const string SKIN_ORANGE = "Orange";
        public const string SKIN_YELLOW = "Yellow";
        #endregion

        #region Type

        /// <summary>
        /// 卖出
        /// </summary>
        public const string TYPE_SHORT = "short";

        /// <summary>
        /// 买入
        /// </summary>
        public const string TYPE_LONG = "long";

        /// <summary>
        /// 卖出
        /// </summary>
        public const string INSTRUCTIONS_SHORT = "卖出";

        /// <summary>
        /// 买入
        /// </summary>
        public const string INSTRUCTIONS_LONG = "买入";

        /// <summary>
        /// 追涨
        /// </summary>
        public const string INSTRUCTIONS_UP = "追涨";
        /// <summary>
        /// 追跌
        /// </summary>
        public const string INSTRUCTIONS_DOWN = "追跌";

        /// <summary>
        /// 平仓
        /// </summary>
        public const string TYPE_CLOSE = "平仓";

        /// <summary>
        /// 建仓
        /// </summary>
        public const string TYPE_OPEN = "建仓";

        /// <summary>
        /// 市价单
        /// </summary>
        public const string EDEALTYPE_MARKETORDER = "市价单";

        /// <summary>
        /// 限价单
        /// </summary>
        public const string EDEALTYPE_LIMITORDER = "限价单";

        /// <summary>
        /// 止盈单
        /// </summary>
        public const string EDEALTYPE_STOPGAINORDER = "止盈单";

        /// <summary>
        /// 止损单
        /// </summary>
        public const string EDEALTYPE_STOPLOSSORDER = "止损单";

        /// <summary>
        /// 止盈/止损单
        /// </summary>
        public const string EDEALTYPE_STOPGAINLOSSORDER = "止盈/止损单";

        /// <summary>
        /// 破位单
        /// </summary>
        public const string EDEALTYPE_TRACEORDER = "破位单";
        #endregion        

        #region Tab

        /// <summary>
        /// The first three tab keys are English words, while the two that follow are Chinese
        /// display text; both kinds are plain strings.
        /// </summary>
        public const string TAB_CLINCHDETAIL = "ClinchDetail";

        public const string TAB_ENTRUSTTRADING = "EntrustTrading";

        public const string TAB_ALERTPRICE = "AlertPrice";

        public const string TAB_PRICECONFIG = "行情预警";

        public const string TAB_ACCOUNTCONFIG = "风险预警";

        /// <summary>
        /// These three type labels are Chinese display text rather than English keys.
        /// </summary>
        public const string TYPE_RISK="风险率";

        public const string TYPE_CURRENTINTEREST="当前权益";

        public const string TYPE_PROFITLOSS = "盈亏";

        #endregion

        #region ToolBar

        /// <summary>
        /// Toolbar, system and help keys are short English words, one constant per action.
        /// </summary>
        public const string TOOL_CALC = "Calc";

        public const string TOOL_ANNOUNCEMENT = "Announcement";

        #endregion

        #region System

        public const string SYSTEM_EXIT = "Exit";

        public const string SYSTEM_CHGPASSWORD = "ChgPassWord";

        #endregion

        #region Help

        public const string HELP_UPDATE = "Update";

        public const string HELP_MANUAL = "UserManual";

        #endregion

        #region Cash

        /// <summary>
        /// Three cash keys share the ABC prefix with the page constants below; SimCash stands for
        /// the simulation cash action.
        /// </summary>
        public const string CASH_ABCCash = "ABCCash";

        public const string CASH_ABCSign = "ABCSign";

        public const string CASH_ABCUnSign = "ABCUnSign";

        public const string CASH_Simulation = "SimCash";

        #region 中行资金相关URL

        /// <summary>
        /// The three pages share one host and port and differ only in the page name, so a host
        /// change must touch all three.
        /// </summary>
        public const string CASH_ABCCashInOutURL = "https://funds-portal.example:28080/ABCBankUI/Client/DepositWithdraw.aspx";

        public const string CASH_ABCSignURL = "https://funds-portal.example:28080/ABCBankUI/Client/ClientSign.aspx";

        public const string CASH_ABCUnSignURL = "https://funds-portal.example:28080/ABCBankUI/Client/ClientSignOff.aspx";
        #endregion

        #endregion

        // 行情类型
        public const string QuotationList = "List";
        /// <summary>
        /// The two quotation modes, List and Custom.
        /// </summary>
        public const string QuotationCustom = "Custom";
    }
}
