using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    // The report service's lists, read and written with XmlSerializer.

    public class BalanceListReportObject
    {
        public List<BalanceReportObject> ClientBalance { get; set; } = new List<BalanceReportObject>();
    }

    /// <summary>
    /// One day of the account: equity at the start (LastBalance) and the end (CurrentBalance)
    /// and what moved it.
    /// </summary>
    public class BalanceReportObject
    {
        public DateTime Date { get; set; }
        public double LastBalance { get; set; }
        public double Deposit { get; set; }
        public double Withdraw { get; set; }
        public double PL { get; set; }
        public double FloatPL { get; set; }
        public double Commission { get; set; }
        public double ExchangeFee { get; set; }
        public double Interest { get; set; }
        public double CurrentBalance { get; set; }
        public double MarginUsed { get; set; }
    }

    public class CashFlowListReportObject
    {
        public List<CashFlowReportObject> CashFlowQuery { get; set; } = new List<CashFlowReportObject>();
    }

    /// <summary>
    /// One cash voucher. VoucherType: PL, OPEN_POSITION_FEE, COLLECTION (deposit), PAYMENT
    /// (withdrawal) or ORDER_SETTLEMENT (fee).
    /// </summary>
    public class CashFlowReportObject
    {
        public DateTime TradeDate { get; set; }
        public DateTime? Date { get; set; }
        public string VoucherType { get; set; }
        public double BeforeBalance { get; set; }
        public double VoucherAmount { get; set; }
        public double AmountAfter { get; set; }
        public string Reference { get; set; }
    }

    public class OpenPositionListReportObject
    {
        public List<OpenPositionReportObject> OpenPositionQuery { get; set; } = new List<OpenPositionReportObject>();
    }

    /// <summary>
    /// One open holding. BS 0 is a buy (BQty), else a sell (SQty).
    /// </summary>
    public class OpenPositionReportObject
    {
        public DateTime Date { get; set; }
        public DateTime TradeDate { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int BS { get; set; }
        public int BQty { get; set; }
        public int SQty { get; set; }
        public float OpenPositionPrice { get; set; }
        public float HoldPositionPrice { get; set; }
        public float CurrentPrice { get; set; }
        public float FloatPL { get; set; }
        public float Interest { get; set; }
        public float MarginUsed { get; set; }
        public string MarginRatio { get; set; }
    }

    public class ClosePositionListReportObject
    {
        public List<ClosePositionReportObject> ClosePositionQuery { get; set; } = new List<ClosePositionReportObject>();
    }

    /// <summary>
    /// One close against the holding it closed. OffsetBS is a number and OpenBS text; 0 is a buy.
    /// </summary>
    public class ClosePositionReportObject
    {
        public DateTime Date { get; set; }
        public DateTime OpenTime { get; set; }
        public string OffsetOrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string OpenOrderNo { get; set; }
        public int OffsetBS { get; set; }
        public string OpenBS { get; set; }
        public int BQty { get; set; }
        public int SQty { get; set; }
        public float Charge { get; set; }
        public float PL { get; set; }
        public float OffsetPrice { get; set; }
        public float OpenPrice { get; set; }
        public float HoldPrice { get; set; }
    }

    public class LimitOrderListReportObject
    {
        public List<LimitOrderReportObject> LimitOrderQuery { get; set; } = new List<LimitOrderReportObject>();
    }

    /// <summary>
    /// One limit order. PositionType "1" opens; BS "0" buys; FOOrderType 1 market, 2 limit, 3 stop
    /// loss, 4 stop gain; DealStatus 1 filled, -1 cancelled, 9 void.
    /// </summary>
    public class LimitOrderReportObject
    {
        public DateTime OpenDate { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime? OffsetTime { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string PositionType { get; set; }
        public string BS { get; set; }
        public int FOOrderType { get; set; }
        public int BQty { get; set; }
        public int SQty { get; set; }
        public int DealStatus { get; set; }
        public double LimitPrice { get; set; }
        public double StopLossPrice { get; set; }
        public double StopProfitPrice { get; set; }
        public double? TranPrice { get; set; }
    }
}
