/*
 * Carries one ITS order report between its wire text and typed fields. Parse reads a report by
 * attribute number into a new object, and ToString writes the same numbers back, so the two must
 * change together when a field is added. Numbers become text through AttributeValues.Format and
 * come back through Int and Float, and enum fields travel as their int values. Clone gives a
 * shallow copy for code that must alter a report without touching the original.
 */
using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One ITS order report, or, in OrderBooks, one group of orders whose legs are held in
    /// AllOrder. Only the reported fields go over the wire; the others are filled by OrderBooks.
    /// </summary>
    public class OrderBookObject
    {
        /// <summary>
        /// OrderId, DelegatePrice, MaxDeltaPrice, the stop prices and stop order numbers, DealType
        /// and OpenLimitDone appear in neither Parse nor ToString.
        /// </summary>
        public string StockSymbol { get; set; }
        public string OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string TranscationNumber { get; set; }
        public string GroupId { get; set; }
        public string Memo { get; set; }
        public string StatusText { get; set; }
        public string OrderTime { get; set; }
        public string CreationTime { get; set; }
        public string StopGainOrderNumber { get; set; }
        public string StopLossOrderNumber { get; set; }
        public float LimitedPrice { get; set; }
        public float Price { get; set; }
        public float DelegatePrice { get; set; }
        public float MaxDeltaPrice { get; set; }
        public float StopGainPrice { get; set; }
        public float StopLossPrice { get; set; }
        public float CashAmount { get; set; }
        public int Qty { get; set; }
        public int QueueQty { get; set; }
        public int SubmitType { get; set; }
        public int CombinedTypeBit { get; set; }
        public EBuySell BuySell { get; set; }
        public EOpenClose OpenClose { get; set; }
        public EOrderStatus Status { get; set; }
        public EDealType DealType { get; set; }
        public bool OpenLimitDone { get; set; }
        public List<string> CancelIds { get; set; }
        public Dictionary<string, OrderBookObject> AllOrder { get; set; }

        /// <summary>
        /// The report as the ITS sends it.
        /// </summary>
        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_OrderBook;
            // An alias of the message's own dictionary, so each Add below lands in the message;
            // Add throws ArgumentException if a number is used twice, so every number in this
            // method must stay unique.
            Dictionary<int, string> a = oMsg.Attributes;
            a.Add(0, StockSymbol);
            a.Add(700, OrderNumber);
            a.Add(701, TranscationNumber);
            a.Add(3, AttributeValues.Format(LimitedPrice));
            a.Add(41, AttributeValues.Format(Price));
            a.Add(4, AttributeValues.Format(Qty));
            a.Add(706, AttributeValues.Format(QueueQty));
            // Enums go as their numbers: a BuySell whose value is 1 is written as Format(1), and
            // Parse casts that number back.
            a.Add(11, AttributeValues.Format((int)BuySell));
            a.Add(12, AttributeValues.Format((int)OpenClose));
            a.Add(40, AttributeValues.Format(SubmitType));
            a.Add(490, AttributeValues.Format(CombinedTypeBit));
            a.Add(702, AttributeValues.Format((int)Status));
            a.Add(707, AttributeValues.Format(CashAmount));
            a.Add(440, GroupId);
            a.Add(74, Memo);
            a.Add(703, StatusText);
            a.Add(704, OrderTime);
            a.Add(705, CreationTime);
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null; fields absent from the message keep their defaults.
        /// </summary>
        public static OrderBookObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_OrderBook).Attributes;
            // Fields Parse does not set, such as CancelIds, AllOrder, DealType and the stop
            // prices, keep their defaults of null, zero or the enum's zero value.
            OrderBookObject result = new OrderBookObject();
            result.StockSymbol = a.Text(0);
            result.OrderNumber = a.Text(700);
            result.TranscationNumber = a.Text(701);
            result.LimitedPrice = a.Float(3);
            result.Price = a.Float(41);
            result.Qty = a.Int(4);
            result.QueueQty = a.Int(706);
            // The cast accepts any int, so a number the enum does not name still gives a value and
            // no exception, and it matches none of the named members.
            result.BuySell = (EBuySell)a.Int(11);
            result.OpenClose = (EOpenClose)a.Int(12);
            result.SubmitType = a.Int(40);
            result.CombinedTypeBit = a.Int(490);
            result.Status = (EOrderStatus)a.Int(702);
            result.CashAmount = a.Float(707);
            result.GroupId = a.Text(440);
            result.Memo = a.Text(74);
            result.StatusText = a.Text(703);
            result.OrderTime = a.Text(704);
            result.CreationTime = a.Text(705);
            return result;
        }

        public OrderBookObject Clone()
        {
            // A shallow copy, as OrderObject.Clone: CancelIds and AllOrder are shared with the
            // original until one side assigns a new collection.
            return (OrderBookObject)this.MemberwiseClone();
        }
    }
}
