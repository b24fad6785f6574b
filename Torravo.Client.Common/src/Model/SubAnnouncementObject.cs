using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Subscribes to announcements.
    /// The server echoes the handle as the first argument of its replies.
    /// </summary>
    public class SubAnnouncementObject
    {
        public string Handle { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Subscribe;
            oMsg.Arguments.Add(Handle);
            oMsg.Arguments.Add("ann");
            return MessageComposer.Compose(oMsg);
        }
    }
}
