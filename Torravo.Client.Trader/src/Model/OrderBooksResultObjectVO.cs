/*
 * Holds one row of an order list for display and turns raw OrderBookObject records into such rows.
 * DataProcess walks the source list and looks up each symbol in the shared PriceList singleton to
 * get its display name and decimal count. It then maps the buy/sell, open/close, status and
 * deal-type enums to fixed Chinese labels, formats the price fields, decides whether the
 * edit-price control is shown, and keeps the source record in RawOrder. A second set of properties
 * near the end gives other names to the same backing fields, so writing through either name
 * changes both.
 */
using System.Collections.Generic;
using Torravo.Client.Common.Util;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;
using System.Windows;

namespace Torravo.Client.Trader.Model
{
    public class OrderBooksResultObjectVO
    {
        private string _delegateNumber;
        /**委托单号
        */
        public string DelegateNumber
        {
            get
            {
                return this._delegateNumber;
            }
            set
            {
                this._delegateNumber = value;
            }
        }

        private string _product;
        /**产品代码
        */
        public string Product
        {
            get
            {
                return this._product;
            }
            set
            {
                this._product = value;
            }
        }

        private string _name;
        /**产品名称
        */
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        private string _direction;
        /**买卖方向
        */
        public string Direction
        {
            get
            {
                return this._direction;
            }
            set
            {
                this._direction = value;
            }
        }

        private int _number;
        /**手数
        */
        public int Number
        {
            get
            {
                return this._number;
            }
            set
            {
                this._number = value;
            }
        }

        /// <summary>
        /// Typed as object: DataProcess fills this, CheckPrice, StopLossPrice and Price with
        /// whatever Util.Common.FormatToPrice returns, so readers should not assume a numeric type.
        /// </summary>
        private object _delegatePrice;
        /**
        委托价格
        */
        public object DelegatePrice
        {
            get
            {
                return this._delegatePrice;
            }
            set
            {
                this._delegatePrice = value;
            }
        }

        private string _openClose;
        /**
        开平仓
        */
        public string OpenClose
        {
            get
            {
                return this._openClose;
            }
            set
            {
                this._openClose = value;
            }
        }

        private object _checkPrice;
        /**
        审批价格
        */
        public object CheckPrice
        {
            get
            {
                return this._checkPrice;
            }
            set
            {
                this._checkPrice = value;
            }
        }

        private object _stopLossPrice;
        /**
        止损价格
        */
        public object StopLossPrice
        {
            get
            {
                return this._stopLossPrice;
            }
            set
            {
                this._stopLossPrice = value;
            }
        }

        /// <summary>
        /// DataProcess assigns this straight from the source order's CancelIds without any check,
        /// so it is null whenever the source value is null.
        /// </summary>
        private List<string> _cancelIds;
        /// <summary>
        /// 与此订单关联的，可取消成对的订单ID
        /// </summary>
        public List<string> CancelIds
        {
            get { return _cancelIds; }
            set { _cancelIds = value; }
        }

        private string _tranType;
        /**
        委托类型
        */
        public string TranType
        {
            get
            {
                return this._tranType;
            }
            set
            {
                this._tranType = value;
            }
        }

        private string _clinchDeal;
        /**
        成交编号
        */
        public string ClinchDeal
        {
            get
            {
                return this._clinchDeal;
            }
            set
            {
                this._clinchDeal = value;
            }
        }

        private object _price;
        /**
        成交价格
        */
        public object Price
        {
            get
            {
                return this._price;
            }
            set
            {
                this._price = value;
            }
        }

        private string _clinchTime;
        /**
        成交时间
        */
        public string ClinchTime
        {
            get
            {
                return this._clinchTime;
            }
            set
            {
                this._clinchTime = value;
            }
        }

        /// <summary>
        /// Holds a WPF Visibility value, Visible or Collapsed, rather than a flag; DataProcess
        /// chooses it from the deal type and the open/close flag.
        /// </summary>
        private Visibility _canUpdateOrder;
        /// <summary>
        /// 是否可改价
        /// </summary>
        public Visibility CanUpdateOrder
        {
            get
            {
                return this._canUpdateOrder;
            }
            set
            {
                this._canUpdateOrder = value;
            }
        }

        /// <summary>
        /// DataProcess stores the source element itself here, so code holding a row can still reach
        /// fields the row does not copy or only holds in formatted form.
        /// </summary>
        private OrderBookObject _rawOrder;
        /// <summary>
        /// 创建此订单的委托数据
        /// </summary>
        public OrderBookObject RawOrder
        {
            get
            {
                return this._rawOrder;
            }
            set
            {
                this._rawOrder = value;
            }
        }

        private string _status;
        /// <summary>
        /// 订单状态
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// “入金/出金”字段
        /// </summary>
        private string _cashInOutOpt;

        /// <summary>
        /// 入金出金
        /// </summary>
        public string CashInOutOpt
        {
            get { return _cashInOutOpt; }
            set { _cashInOutOpt = value; }
        }

        /// <summary>
        /// DataProcess formats this with Util.Common.FormatToData and a fixed argument of 2, not
        /// the product's DecimalNum used for the prices.
        /// </summary>
        private object _cashAmount;
        /// <summary>
        /// 入金出金金额
        /// </summary>
        public object CashAmount
        {
            get { return _cashAmount; }
            set { _cashAmount = value; }
        }
        // The trading panel's names for the fields above.
        public string OrderId { get { return DelegateNumber; } set { DelegateNumber = value; } }
        /// <summary>
        /// OrderId and SessionId both read and write DelegateNumber, so setting one overwrites the
        /// other. StockSymbol and CommodityCode share Product in the same way, and LimitQuoteTime
        /// and QuoteTime share ClinchTime.
        /// </summary>
        public string SessionId { get { return DelegateNumber; } set { DelegateNumber = value; } }
        public string StockSymbol { get { return Product; } set { Product = value; } }
        public string CommodityCode { get { return Product; } set { Product = value; } }
        public string CommodityName { get { return Name; } set { Name = value; } }
        public int Quantity { get { return Number; } set { Number = value; } }
        public string LimitQuoteTime { get { return ClinchTime; } set { ClinchTime = value; } }
        public string QuoteTime { get { return ClinchTime; } set { ClinchTime = value; } }
        /// <summary>
        /// MessageKind exposes Status, so it carries the Chinese status label DataProcess writes,
        /// not an EOrderStatus value.
        /// </summary>
        public string MessageKind { get { return Status; } set { Status = value; } }
        /// <summary>
        /// StopSurplus reads and writes CheckPrice, which DataProcess fills from the source order's
        /// StopGainPrice.
        /// </summary>
        public object StopSurplus { get { return CheckPrice; } set { CheckPrice = value; } }
        public object StopLoss { get { return StopLossPrice; } set { StopLossPrice = value; } }

        /// <summary>
        /// 委托编号（服务器）
        /// </summary>
        public string GlobalId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// DataProcess sets none of these object-typed properties, so they stay null unless
        /// assigned somewhere else.
        /// </summary>
        public object OriginalGlobalId { get; set; }
        public object ValidTime { get; set; }
        public object InstCode { get; set; }
        public object AuditorCode { get; set; }
        public object RiskOp { get; set; }
        public object ForzenMargin { get; set; }
        public object IsAppend { get; set; }
        public object IsSuccessTrace { get; set; }

        /// <summary>
        /// Returns null, not an empty list, when lstModel is null, and an empty input gives an
        /// empty list. Output rows follow the input order one to one, and each element must be
        /// non-null. Reads and writes no field of this instance, so it can be called on any
        /// instance.
        /// </summary>
        public List<OrderBooksResultObjectVO> DataProcess(List<OrderBookObject> lstModel)
        {
            List<OrderBooksResultObjectVO> lstResult = null;
            OrderBooksResultObjectVO row = null;
            SubPriceResultObject oPrice = null;
            if (lstModel != null)
            {
                lstResult = new List<OrderBooksResultObjectVO>();
                for (int i = 0; i < lstModel.Count; i++)
                {
                    row = new OrderBooksResultObjectVO();
                    row.DelegateNumber = lstModel[i].OrderId;
                    row.Product = lstModel[i].StockSymbol;
                    // The lookup can give null for a symbol PriceList does not know; Name then
                    // stays null and every price below uses 2 as its digit count.
                    oPrice = PriceList.Instance().GetPrice(lstModel[i].StockSymbol);
                    row.Name = (oPrice == null ? null : oPrice.NameCN);
                    row.ClinchDeal = lstModel[i].TranscationNumber;

                    // Sell gets 卖出 with cash option 入金. Every other BuySell value, not only buy,
                    // takes the else branch and gets 买入 with 出金.
                    if (lstModel[i].BuySell == EBuySell.Sell)
                    {
                        row.Direction = "卖出";
                        row.CashInOutOpt = "入金";
                    }
                    else
                    {
                        row.Direction = "买入";
                        row.CashInOutOpt = "出金";
                    }

                    // Any OpenClose value other than Open is labelled 平仓.
                    if (lstModel[i].OpenClose == EOpenClose.Open)
                    {
                        row.OpenClose = "建仓";
                    }
                    else
                    {
                        row.OpenClose = "平仓";
                    }

                    // Cancel, Complete, Pending and Reject map to 取消, 完成, 等待 and 拒绝 in that order;
                    // any other status value becomes 未知.
                    if (lstModel[i].Status == EOrderStatus.Cancel)
                    {
                        row.Status = "取消";
                    }
                    else if (lstModel[i].Status == EOrderStatus.Complete)
                    {
                        row.Status = "完成";
                    }
                    else if (lstModel[i].Status == EOrderStatus.Pending)
                    {
                        row.Status = "等待";
                    }
                    else if (lstModel[i].Status == EOrderStatus.Reject)
                    {
                        row.Status = "拒绝";
                    }
                    else
                    {
                        row.Status = "未知";
                    }

                    row.Number = lstModel[i].Qty;
                    // All four prices use the same digit count: the product's DecimalNum, or 2
                    // when the lookup failed. For example, a product with DecimalNum 3 passes 3
                    // for each price.
                    row.DelegatePrice = Util.Common.FormatToPrice(lstModel[i].DelegatePrice, oPrice == null ? 2 : oPrice.DecimalNum);
                    row.CheckPrice = Util.Common.FormatToPrice(lstModel[i].StopGainPrice, oPrice == null ? 2 : oPrice.DecimalNum);
                    row.StopLossPrice = Util.Common.FormatToPrice(lstModel[i].StopLossPrice, oPrice == null ? 2 : oPrice.DecimalNum);
                    row.Price = Util.Common.FormatToPrice(lstModel[i].Price, oPrice == null ? 2 : oPrice.DecimalNum);
                    // The label comes from both DealType and OpenClose, and is null for deal types
                    // GetTransType has no case for.
                    row.TranType = GetTransType(lstModel[i].OpenClose, lstModel[i].DealType);
                    row.CancelIds = lstModel[i].CancelIds;
                    // ClinchTime takes OrderTime and GlobalId takes OrderNumber, while
                    // DelegateNumber took OrderId above, so a row carries two identifiers drawn
                    // from different source fields.
                    row.ClinchTime = lstModel[i].OrderTime;
                    row.GlobalId = lstModel[i].OrderNumber;
                    row.Remark = lstModel[i].Memo;
                    row.CashAmount = Util.Common.FormatToData(lstModel[i].CashAmount, 2);

                    // Hides the edit control for CloseLossPositionOrder and for an opening StopWin
                    // order, and shows it otherwise. Traced: Open with StopWin gives Collapsed;
                    // Close with StopWin gives Visible; Open with Limit gives Visible;
                    // CloseLossPositionOrder gives Collapsed for any OpenClose.
                    if (lstModel[i].DealType != EDealType.CloseLossPositionOrder &&
                        (lstModel[i].OpenClose != EOpenClose.Open || lstModel[i].DealType != EDealType.StopWin)
                        )
                    {
                        row.CanUpdateOrder = Visibility.Visible;
                    }
                    else
                    {
                        row.CanUpdateOrder = Visibility.Collapsed;
                    }

                    row.RawOrder = lstModel[i];
                    lstResult.Add(row);
                }
            }
            return lstResult;
        }

        /// <summary>
        /// Maps the deal type to a display label, and only StopWin also depends on openclose. It
        /// gives 限价单 when opening and 止盈/止损单 otherwise. An opening StopWin row therefore shows the
        /// limit-order label while DataProcess hides its edit control.
        /// </summary>
        private string GetTransType(EOpenClose openclose, EDealType deal)
        {
            string value;
            switch (deal)
            {
                case EDealType.Limit:
                    value="限价单";
                    break;
                case EDealType.Auto:
                    value="市价单";
                    break;
                case EDealType.StopWin:
                    if (openclose == EOpenClose.Open)
                    {
                        value="限价单";
                    }
                    else
                    {
                        value="止盈/止损单";
                    }
                    break;
                case EDealType.ForceStopWin:
                    value="止盈单";
                    break;
                case EDealType.ForceStopLoss:
                    value="止损单";
                    break;
                case EDealType.CloseLossPositionOrder:
                    value="破位单";
                    break;
                // Deal types with no case, such as any value added to EDealType later, give null,
                // and TranType is left null.
                default:
                    value = null;
                    break;
            }
            return value;
        }
    }
}
