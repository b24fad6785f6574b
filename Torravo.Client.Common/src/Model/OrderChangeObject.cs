/*
 * Builds an order change request: the ORD command with the argument "change", then the account,
 * its password, the session key, the order number, the new limit price and the quantity as
 * attributes.
 */
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Changes the price and quantity of one pending order: "ORD change".
    /// </summary>
    public class OrderChangeObject
    {
        public string AccountId { get; set; }
        public string AccountPassword { get; set; }
        public string SessionKey { get; set; }
        public string OrderNumber { get; set; }
        public float LimitedPrice { get; set; }
        public int Qty { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Order;
            oMsg.Arguments.Add("change");
            oMsg.Attributes.Add(10, AccountId);
            oMsg.Attributes.Add(510, AccountPassword);
            oMsg.Attributes.Add(191, SessionKey);
            oMsg.Attributes.Add(700, OrderNumber);
            // The price and quantity are written through AttributeValues.Format, the same
            // formatter the order report uses for fields 3 and 4.
            oMsg.Attributes.Add(3, AttributeValues.Format(LimitedPrice));
            oMsg.Attributes.Add(4, AttributeValues.Format(Qty));
            return MessageComposer.Compose(oMsg);
        }
    }
}
