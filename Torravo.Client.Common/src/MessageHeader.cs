/*
 * Holds the command word that starts each request and reply. MessageParser.Parse compares a
 * reply's first field with one of these words using ordinary string equality, so case and spelling
 * must match exactly.
 */
namespace Torravo.Client.Common
{
    /// <summary>
    /// The command word of each request and reply.
    /// </summary>
    public static class MessageHeader
    {
        public const string CMD_Login = "login";
        public const string CMD_Logout = "logout";
        public const string CMD_Session = "session";
        public const string CMD_Error = "error";
        public const string CMD_CheckPassword = "checkpassword";
        /// <summary>
        /// This word is the same as CMD_ChangeCashPassword's. The two requests differ only by their
        /// first argument, "login" or "cash".
        /// </summary>
        public const string CMD_ChangePassword = "password";
        public const string CMD_ChangeCashPassword = "password";
        public const string CMD_Verify = "verify";
        public const string CMD_Subscribe = "subscribe";
        public const string CMD_SummaryITS = "summary";
        public const string CMD_Image = "image";
        public const string CMD_Update = "update";
        public const string CMD_Heartbeat = "heartbeat";
        /// <summary>
        /// Unlike the other words, this one is upper case, and matching is case-sensitive.
        /// </summary>
        public const string CMD_Order = "ORD";
        public const string CMD_OrderBook = "orderbook";
        public const string CMD_OrderBookError = "ordererror";
        public const string CMD_AccountBasic = "accountbasic";
        public const string CMD_AccountCaptial = "accountcapital";
        public const string CMD_AccountPosition = "position";
        public const string CMD_LogoutForce = "forcelogout";
        public const string CMD_QueryAnnounce = "announcement";
    }
}
