using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Cancels one pending order: "ORD cancel" with the account, its password and the order number.
    /// </summary>
    public class OrderCancelOrder
    {
        public string AccountId { get; set; }
        public string AccountPassword { get; set; }
        public string OrderNumber { get; set; }
        // "Default Cancelled" or "Manual Cancelled"
        public string Memo { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Order;
            oMsg.Arguments.Add("cancel");
            oMsg.Attributes.Add(10, AccountId);
            oMsg.Attributes.Add(510, AccountPassword);
            oMsg.Attributes.Add(700, OrderNumber);
            oMsg.Attributes.Add(74, Memo);
            return MessageComposer.Compose(oMsg);
        }
    }
}
