using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Changes the login password. The reply is a "password" message with the same three fields.
    /// </summary>
    public class ChangePasswordObject
    {
        public string Username { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_ChangePassword;
            oMsg.Arguments.Add("login");
            oMsg.Attributes.Add(13, Username);
            oMsg.Attributes.Add(21, OldPassword);
            oMsg.Attributes.Add(25, NewPassword);
            return MessageComposer.Compose(oMsg);
        }

        public ChangePasswordObject Clone()
        {
            return (ChangePasswordObject)this.MemberwiseClone();
        }
    }
}
