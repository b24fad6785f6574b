using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Sent to DDS on connect, with the session and user number of the SSM login.
    /// </summary>
    public class VerifyObject
    {
        public string Session { get; set; }

        public string UserNO { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Verify;
            oMsg.Attributes.Add(192, Session);
            oMsg.Attributes.Add(14, UserNO);
            return MessageComposer.Compose(oMsg);
        }
    }
}
