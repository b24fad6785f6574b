/*
 * Reads the "session" reply to a login into its fields, one attribute each: 192, 14, 191, 193, 194
 * and 195. Each attribute is read only if it is present, so a missing one leaves null, 0 or false.
 */
using System.Globalization;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The SSM "session" reply to a login.
    /// </summary>
    public class LoginResultObject
    {
        public string Session { get; set; }

        public string UserNO { get; set; }

        public string SessionKey { get; set; }

        public string DeviceStateKey { get; set; }

        // Seconds
        public int TimeoutDuration { get; set; }

        public bool CanTrade { get; set; }

        /// <summary>
        /// Empty input returns null; fields absent from the message keep their defaults.
        /// </summary>
        public static LoginResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            LoginResultObject result = new LoginResultObject();
            // Throws FormatException when the command word is not "session".
            MessageTO to = MessageParser.Parse(message, MessageHeader.CMD_Session);
            if (to.Attributes.ContainsKey(192))
            {
                result.Session = to.Attributes[192];
            }

            if (to.Attributes.ContainsKey(14))
            {
                result.UserNO = to.Attributes[14];
            }

            if (to.Attributes.ContainsKey(191))
            {
                result.SessionKey = to.Attributes[191];
            }

            if (to.Attributes.ContainsKey(193))
            {
                result.DeviceStateKey = to.Attributes[193];
            }

            if (to.Attributes.ContainsKey(194))
            {
                // int.Parse throws on an empty or non-numeric value, so "194=" in a reply makes
                // Parse fail rather than leaving 0.
                result.TimeoutDuration = int.Parse(to.Attributes[194], CultureInfo.InvariantCulture);
            }

            if (to.Attributes.ContainsKey(195))
            {
                // Only the exact text "1" gives true; "0", "true" or an empty value all give
                // false.
                result.CanTrade = to.Attributes[195] == "1";
            }

            return result;
        }
    }
}
