/*
 * Holds the fields of one order and turns them into an "ORD" "add" message. ToString fills a
 * MessageTO with numbered attributes taken from the properties, adds a set of fixed attributes,
 * and hands the result to MessageComposer.Compose for the final text. Optional values are written
 * only when set. A missing counterparty is filled in from the account id and kept on the object.
 * Clone gives a separate copy, so a caller can vary one order without changing the first.
 */
using System;
using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    public class OrderObject
    {
        #region Parameters

        /// <summary>
        /// Instruction codes have explicit, non-sequential values; ToString reads none of them and
        /// sends SubmitType as a plain integer.
        /// </summary>
        public enum OrderInstruction
        {
            LimitOrder = 0,
            MarketOrder = 1,
            StopGainLoss = 32,
            FillOrKill = 256
        }

        /// <summary>
        /// Each member is a distinct single bit, so several can be OR'ed into CombinedTypeBit; for
        /// example StopGain | StopLoss is 524288 + 1048576 = 1572864, sent as "1572864".
        /// </summary>
        public enum CombinedType
        {
            Combined = 1 << 23,
            StopGain = 1 << 19,
            StopLoss = 1 << 20,
            SkipCheck = 1 << 17,
            Order2Trace = 1 << 24,
        }

        private string _StockSymbol;
        private float _LimitedPrice;
        private Int32 _Quantity;
        private string _AccountId;
        private string _AccountPassword;
        private EBuySell _BuySell;
        private Int32 _SubmitType;
        private float _Price;
        private float _AvgPrice;
        private string _Memo;
        private string _ShortSellingFlag;
        private EOpenClose _OpenClose;
        private string _GroupId;
        private bool _CombinedOrder;
        private string _SessionKey;
        private string _PopupId;
        private string _CounterParty;
        /// <summary>
        /// Written as its decimal integer text under attribute 490 on every ToString call, zero
        /// included.
        /// </summary>
        private int _CombinedTypeBit;
        private string _InternalTxId;
        #endregion
        #region Public Functions
        public string StockSymbol
        {
            get { return _StockSymbol; }
            set { _StockSymbol = value; }
        }

        public float LimitedPrice
        {
            get { return _LimitedPrice; }
            set { _LimitedPrice = value; }
        }

        public Int32 Qty
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }

        public string AccountId
        {
            get { return _AccountId; }
            set { _AccountId = value; }
        }

        public string AccountPassword
        {
            get { return _AccountPassword; }
            set { _AccountPassword = value; }
        }

        public EBuySell BuySell
        {
            get { return _BuySell; }
            set { _BuySell = value; }
        }

        public Int32 SubmitType
        {
            get { return _SubmitType; }
            set { _SubmitType = value; }
        }

        public float Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        public float AvgPrice
        {
            get { return _AvgPrice; }
            set { _AvgPrice = value; }
        }

        public string Memo
        {
            get { return _Memo; }
            set { _Memo = value; }
        }

        public string ShortSellingFlag
        {
            get { return _ShortSellingFlag; }
            set { _ShortSellingFlag = value; }
        }

        public EOpenClose OpenClose
        {
            get { return _OpenClose; }
            set { _OpenClose = value; }
        }

        public string GroupId
        {
            get { return _GroupId; }
            set { _GroupId = value; }
        }

        public bool CombinedOrder
        {
            get { return _CombinedOrder; }
            set { _CombinedOrder = value; }
        }

        public string SessionKey
        {
            get { return _SessionKey; }
            set { _SessionKey = value; }
        }

        public string PopupId
        {
            get { return _PopupId; }
            set { _PopupId = value; }
        }

        public string CounterParty
        {
            get { return _CounterParty; }
            set { _CounterParty = value; }
        }

        public int CombinedTypeBit
        {
            get { return _CombinedTypeBit; }
            set { _CombinedTypeBit = value; }
        }

        public string InternalTxId
        {
            get { return _InternalTxId; }
            set { _InternalTxId = value; }
        }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = "ORD";
            oMsg.Arguments = new List<string>();
            oMsg.Arguments.Add("add");

            // Dictionary.Add throws on a repeated key, so each tag below must be added at most
            // once per message.
            oMsg.Attributes = new Dictionary<int, string>();
            oMsg.Attributes.Add(0, this.StockSymbol);
            // float.ToString uses the current culture, so the decimal separator in the sent text
            // follows the machine's settings.
            oMsg.Attributes.Add(3, this.LimitedPrice.ToString());
            oMsg.Attributes.Add(4, this.Qty.ToString());
            oMsg.Attributes.Add(10, this.AccountId);
            oMsg.Attributes.Add(11, ((int)this.BuySell).ToString());
            oMsg.Attributes.Add(40, this.SubmitType.ToString());
            // Price and AvgPrice are left out when zero or negative, so an unset price of 0 sends
            // no tag at all, while LimitedPrice is always sent, even as "0".
            if (this.Price > 0) oMsg.Attributes.Add(41, this.Price.ToString());
            if (this.AvgPrice > 0) oMsg.Attributes.Add(42, this.AvgPrice.ToString());
            if (!string.IsNullOrEmpty(this.Memo)) oMsg.Attributes.Add(74, this.Memo);
            if (!string.IsNullOrEmpty(this.ShortSellingFlag)) oMsg.Attributes.Add(101, this.ShortSellingFlag);
            oMsg.Attributes.Add(12, ((int)this.OpenClose).ToString());
            oMsg.Attributes.Add(510, this.AccountPassword);
            if (!string.IsNullOrEmpty(this.GroupId)) oMsg.Attributes.Add(440, this.GroupId);
            if (!string.IsNullOrEmpty(SessionKey)) oMsg.Attributes.Add(191, SessionKey);
            if (!string.IsNullOrEmpty(PopupId)) oMsg.Attributes.Add(487, PopupId);
            // When no counterparty is set, the first four characters of AccountId become the
            // counterparty and are stored back on the object, so later calls and later clones
            // reuse it; AccountId must then be non-null and at least four characters long, or
            // Substring throws.
            if (string.IsNullOrEmpty(this.CounterParty)) this.CounterParty = AccountId.Substring(0,4);
            oMsg.Attributes.Add(45,this.CounterParty);
            // The following tags carry fixed values that no property can change.
            oMsg.Attributes.Add(400, "X");
            oMsg.Attributes.Add(20, "PME");
            oMsg.Attributes.Add(44, "0");
            oMsg.Attributes.Add(34, "0");
            oMsg.Attributes.Add(35, "0");
            oMsg.Attributes.Add(43, "0");
            oMsg.Attributes.Add(502, "TRADE");

            // A combined order adds a constant under 489 that is not taken from CombinedType;
            // CombinedTypeBit is still sent separately under 490.
            if (CombinedOrder)
            {
                oMsg.Attributes.Add(489, "134217728");
            }

            oMsg.Attributes.Add(490, this.CombinedTypeBit.ToString());
         
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Clone
        /// </summary>
        public OrderObject Clone()
        {
            // MemberwiseClone copies each field; every field is a string, number, enum or bool, so
            // setting a property on the copy leaves the original unchanged.
            return (OrderObject)this.MemberwiseClone();
        }
        #endregion
    }
}
