/*
 * Holds the account's money figures and converts them to and from an "accountcapital" message.
 * ToString writes the eleven floats as attributes 730 to 740, and Parse reads each number back
 * into the same field. Both sides format and parse with AttributeValues in the invariant culture,
 * so a value survives the round trip unchanged.
 */
using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The account's money. RiskRatio is a fraction: 0.35 is 35%.
    /// </summary>
    public class AccountCaptialResultObject
    {
        public float TradeLimit { get; set; }
        public float BODTradeLimit { get; set; }
        public float TotalPL { get; set; }
        public float UnRealPL { get; set; }
        public float NetEquity { get; set; }
        public float MntMargin { get; set; }
        public float FrozenMargin { get; set; }
        public float TotalDeposit { get; set; }
        public float TotalWithdraw { get; set; }
        public float Charges { get; set; }
        public float RiskRatio { get; set; }

        /// <summary>
        /// The order of this array decides each field's attribute number in ToString, so it must
        /// match the numbers used in Parse. For example, TradeLimit at index 0 goes to 730, and
        /// RiskRatio at index 10 goes to 740.
        /// </summary>
        private float[] Values()
        {
            return new float[] { TradeLimit, BODTradeLimit, TotalPL, UnRealPL, NetEquity, MntMargin, FrozenMargin, TotalDeposit, TotalWithdraw, Charges, RiskRatio };
        }

        /// <summary>
        /// The fields go as attributes 730 to 740, in the order they are declared.
        /// </summary>
        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_AccountCaptial;
            float[] values = Values();
            for (int i = 0; i < values.Length; i++)
            {
                // For example, a RiskRatio of 0.35 at index 10 is written as "740=0.35".
                oMsg.Attributes.Add(730 + i, AttributeValues.Format(values[i]));
            }
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null; fields absent from the message stay 0.
        /// </summary>
        public static AccountCaptialResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            // Throws FormatException when the command word is not "accountcapital". Float returns
            // 0 for a missing or empty attribute and throws FormatException when the text is not a
            // number.
            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_AccountCaptial).Attributes;
            AccountCaptialResultObject result = new AccountCaptialResultObject();
            result.TradeLimit = a.Float(730);
            result.BODTradeLimit = a.Float(731);
            result.TotalPL = a.Float(732);
            result.UnRealPL = a.Float(733);
            result.NetEquity = a.Float(734);
            result.MntMargin = a.Float(735);
            result.FrozenMargin = a.Float(736);
            result.TotalDeposit = a.Float(737);
            result.TotalWithdraw = a.Float(738);
            result.Charges = a.Float(739);
            result.RiskRatio = a.Float(740);
            return result;
        }
    }
}
