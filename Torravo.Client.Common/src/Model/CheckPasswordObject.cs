/*
 * Builds a "checkpassword" request that carries the user name in attribute 13 and the password in
 * 510, the same numbers the login request uses.
 */
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    public class CheckPasswordObject
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_CheckPassword;
            oMsg.Attributes.Add(13, Username);
            oMsg.Attributes.Add(510, Password);
            return MessageComposer.Compose(oMsg);
        }
    }
}
