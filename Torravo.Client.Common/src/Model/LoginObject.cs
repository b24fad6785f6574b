/*
 * Builds the login request: the user name, the password, the target address and port, and the
 * local address go in attributes 13, 510, 50, 51 and 52.
 */
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The SSM login request. The password goes in clear text.
    /// </summary>
    public class LoginObject
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public string TargetIP { get; set; }

        public string TargetPort { get; set; }

        public string LocalIP { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Login;
            oMsg.Attributes.Add(13, Username);
            oMsg.Attributes.Add(510, Password);
            oMsg.Attributes.Add(50, TargetIP);
            // The port is kept as a string and written as it is, with no check that it is a
            // number.
            oMsg.Attributes.Add(51, TargetPort);
            oMsg.Attributes.Add(52, LocalIP);
            return MessageComposer.Compose(oMsg);
        }

        public LoginObject Clone()
        {
            // This is a shallow copy; all five properties are strings, so the copy can be changed
            // without touching the original.
            return (LoginObject)this.MemberwiseClone();
        }
    }
}
