/*
 * Turns a change-cash-password reply into an object. A null or empty message gives null; otherwise
 * MessageParser splits it under the CMD_ChangeCashPassword header, and attributes 13, 21 and 25
 * are copied into Username, OldPassword and NewPassword of a new ChangePasswordResultObject. A
 * missing attribute leaves its property as the constructor set it.
 */
namespace Torravo.Client.Common.Model
{
    public class ChangeCashPasswordResultObject
    {
        //Username
        public string Username { get; set; }

        //Old password
        public string OldPassword { get; set; }

        //New password
        public string NewPassword { get; set; }

        public static ChangePasswordResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            ChangePasswordResultObject result = new ChangePasswordResultObject();
            MessageTO to = MessageParser.Parse(message, MessageHeader.CMD_ChangeCashPassword);
            if (to.Attributes.ContainsKey(13))
            {
                result.Username = to.Attributes[13];
            }

            if (to.Attributes.ContainsKey(21))
            {
                result.OldPassword = to.Attributes[21];
            }

            if (to.Attributes.ContainsKey(25))
            {
                result.NewPassword = to.Attributes[25];
            }

            return result;
        }
    }
}
