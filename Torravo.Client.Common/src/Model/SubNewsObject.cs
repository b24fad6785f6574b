using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Subscribes to news.
    /// The server echoes the handle as the first argument of its replies.
    /// </summary>
    public class SubNewsObject
    {
        public string Handle { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Subscribe;
            oMsg.Arguments.Add(Handle);
            oMsg.Arguments.Add("news");
            return MessageComposer.Compose(oMsg);
        }
    }
}
