/*
 * Builds the logout request, which carries only the session as attribute 192, the same number the
 * forced-logout notice uses for its session.
 */
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    public class LogoutObject
    {
        public string Session { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Logout;
            oMsg.Attributes.Add(192, Session);
            return MessageComposer.Compose(oMsg);
        }
    }
}
