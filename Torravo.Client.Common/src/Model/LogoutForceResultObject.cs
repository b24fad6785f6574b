using System.Collections.Generic;
using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Tells that a session was logged out because its user logged in again elsewhere.
    /// </summary>
    public class LogoutForceResultObject
    {
        public string Session { get; set; }
        public string DeviceStateKey { get; set; }

        /// <summary>
        /// True when the notice is for the given session.
        /// </summary>
        public static bool ForceLogout(string session, LogoutForceResultObject notice)
        {
            return notice != null && !string.IsNullOrEmpty(session) && notice.Session == session;
        }

        public override string ToString()
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_LogoutForce;
            oMsg.Attributes.Add(192, Session);
            oMsg.Attributes.Add(193, DeviceStateKey);
            return MessageComposer.Compose(oMsg);
        }

        /// <summary>
        /// Empty input returns null; fields absent from the message stay null.
        /// </summary>
        public static LogoutForceResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            Dictionary<int, string> a = MessageParser.Parse(message, MessageHeader.CMD_LogoutForce).Attributes;
            LogoutForceResultObject result = new LogoutForceResultObject();
            result.Session = a.Text(192);
            result.DeviceStateKey = a.Text(193);
            return result;
        }
    }
}
