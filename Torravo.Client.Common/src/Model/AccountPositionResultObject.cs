/*
 * Holds the account's long and short holding in one symbol and converts it to and from a
 * "position" message. The symbol goes in attribute 0, the quantities in 750 to 755 and the average
 * prices in 756 and 757. Quantities go through the int overloads and prices through the float
 * ones, so a price keeps its fraction and a quantity must be a whole number.
 */
using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The account's holding in one symbol, long and short side.
    /// </summary>
    public class AccountPositionResultObject
    {
        public string Symbol { get; set; }
        public int LongPosition { get; set; }
        public int ShortPosition { get; set; }
        // Held at the beginning of the day
        public int BODLongPosition { get; set; }
        public int BODShortPosition { get; set; }
        public int TodayOpenLongQty { get; set; }
        public int TodayOpenShortQty { get; set; }
        public float LongAvgPrice { get; set; }
        public float ShortAvgPrice { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_AccountPosition;
            // The symbol uses attribute 0 rather than a number in the 750 range, and Parse reads
            // it from the same key.
            oMsg.Attributes.Add(0, Symbol);
            oMsg.Attributes.Add(750, AttributeValues.Format(LongPosition));
            oMsg.Attributes.Add(751, AttributeValues.Format(ShortPosition));
            oMsg.Attributes.Add(752, AttributeValues.Format(BODLongPosition));
            oMsg.Attributes.Add(753, AttributeValues.Format(BODShortPosition));
            oMsg.Attributes.Add(754, AttributeValues.Format(TodayOpenLongQty));
            oMsg.Attributes.Add(755, AttributeValues.Format(TodayOpenShortQty));
            oMsg.Attributes.Add(756, AttributeValues.Format(LongAvgPrice));
            oMsg.Attributes.Add(757, AttributeValues.Format(ShortAvgPrice));
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null; fields absent from the message keep their defaults.
        /// </summary>
        public static AccountPositionResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            // Throws FormatException when the command word is not "position". For example,
            // "position|0=X|750=3|" gives Symbol "X", LongPosition 3 and 0 for everything else.
            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_AccountPosition).Attributes;
            AccountPositionResultObject result = new AccountPositionResultObject();
            result.Symbol = a.Text(0);
            // int.Parse throws on text such as "1.5" or on a value beyond the int range, so the
            // server must send whole numbers here.
            result.LongPosition = a.Int(750);
            result.ShortPosition = a.Int(751);
            result.BODLongPosition = a.Int(752);
            result.BODShortPosition = a.Int(753);
            result.TodayOpenLongQty = a.Int(754);
            result.TodayOpenShortQty = a.Int(755);
            result.LongAvgPrice = a.Float(756);
            result.ShortAvgPrice = a.Float(757);
            return result;
        }
    }
}
