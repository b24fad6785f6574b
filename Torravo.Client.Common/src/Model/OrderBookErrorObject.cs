using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// An order the ITS refused: the group code and the detail code inside that group, for
    /// example -6 and -61001.
    /// </summary>
    public class OrderBookErrorObject
    {
        public int ErrorCode { get; set; }
        public int MinimErrorCode { get; set; }
        public string OrderNumber { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_OrderBookError;
            oMsg.Attributes.Add(60, AttributeValues.Format(ErrorCode));
            oMsg.Attributes.Add(710, AttributeValues.Format(MinimErrorCode));
            oMsg.Attributes.Add(700, OrderNumber);
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null; fields absent from the message keep their defaults.
        /// </summary>
        public static OrderBookErrorObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_OrderBookError).Attributes;
            OrderBookErrorObject result = new OrderBookErrorObject();
            result.ErrorCode = a.Int(60);
            result.MinimErrorCode = a.Int(710);
            result.OrderNumber = a.Text(700);
            return result;
        }
    }
}
