using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Subscribes to the trade feed of an exchange.
    /// The server echoes the handle as the first argument of its replies.
    /// </summary>
    public class SubExTradeObject
    {
        public string ExchangeName { get; set; }

        public string Handle { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Subscribe;
            oMsg.Arguments.Add(Handle);
            oMsg.Arguments.Add("extrade");
            oMsg.Attributes.Add(618, ExchangeName);
            return MessageComposer.Compose(oMsg);
        }
    }
}
