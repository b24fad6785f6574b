using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Subscribes to the quote of one symbol.
    /// The server echoes the handle as the first argument of its replies.
    /// </summary>
    public class SubPriceObject
    {
        public string Symbol { get; set; }

        public string Handle { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Subscribe;
            oMsg.Arguments.Add(Handle);
            oMsg.Arguments.Add("price");
            oMsg.Attributes.Add(0, Symbol);
            return MessageComposer.Compose(oMsg);
        }
    }
}
