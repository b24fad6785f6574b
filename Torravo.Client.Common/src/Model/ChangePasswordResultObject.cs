namespace Torravo.Client.Common.Model
{
    public class ChangePasswordResultObject
    {
        //Username
        public string Username { get; set; }

        //Old password
        public string OldPassword { get; set; }

        //New password
        public string NewPassword { get; set; }

        /// <summary>
        /// The "password" reply, which carries the same fields as the cash password reply.
        /// </summary>
        public static ChangePasswordResultObject Parse(string message)
        {
            return ChangeCashPasswordResultObject.Parse(message);
        }
    }
}
