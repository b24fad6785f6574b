using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Asks for one page of the product list; the reply names the next page in NextGroup.
    /// The server echoes the group name as the first argument of its replies.
    /// </summary>
    public class SubPriceListObject
    {
        public string GroupName { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Subscribe;
            oMsg.Arguments.Add(GroupName);
            oMsg.Arguments.Add("group");
            return MessageComposer.Compose(oMsg);
        }
    }
}
