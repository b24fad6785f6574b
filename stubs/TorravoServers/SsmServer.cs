// Stand-in for the SSM login server.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;

namespace TorravoServers
{
    /// <summary>
    /// Checks user names and passwords against the accounts, hands out sessions and changes
    /// passwords in memory.
    /// </summary>
    public class SsmServer : LineServer
    {
        private readonly StandInData data;
        private readonly ConcurrentDictionary<string, LoginResultObject> logins = new ConcurrentDictionary<string, LoginResultObject>();

        // The heartbeat timeout handed out with each session, in seconds.
        public int TimeoutDuration = 30;

        public SsmServer(StandInData data)
        {
            this.data = data;
        }

        /// <summary>
        /// The login of a session that is logged in now, or null.
        /// </summary>
        public LoginResultObject FindLogin(string session)
        {
            LoginResultObject login;
            return session != null && logins.TryGetValue(session, out login) ? login : null;
        }

        protected override void HandleLine(Session session, string line)
        {
            MessageTO request = MessageParser.Parse(line, null);
            Dictionary<int, string> a = request.Attributes;
            Account account;
            switch (request.Command)
            {
                case MessageHeader.CMD_Login:
                    if ((account = Check(session, a[13], a[510], false)) == null) return;
                    LoginResultObject login = new LoginResultObject
                    {
                        Session = Guid.NewGuid().ToString("N"),
                        UserNO = account.UserNO,
                        SessionKey = Guid.NewGuid().ToString("N"),
                        DeviceStateKey = Guid.NewGuid().ToString("N"),
                        TimeoutDuration = TimeoutDuration,
                        CanTrade = account.CanTrade
                    };
                    logins[login.Session] = login;
                    session.Send(Wire.Compose(MessageHeader.CMD_Session, null, 192, login.Session, 14, login.UserNO,
                        191, login.SessionKey, 193, login.DeviceStateKey, 194, login.TimeoutDuration, 195, login.CanTrade));
                    break;
                case MessageHeader.CMD_Logout:
                    logins.TryRemove(a[192], out login);
                    break;
                case MessageHeader.CMD_CheckPassword:
                    if (Check(session, a[13], a[510], false) != null)
                        session.Send(Wire.Compose(MessageHeader.CMD_ChangePassword, new[] { "check" }, 13, a[13]));
                    break;
                case MessageHeader.CMD_ChangePassword:
                    bool cash = request.Arguments.Count > 0 && request.Arguments[0] == "cash";
                    if ((account = Check(session, a[13], a[21], cash)) == null) return;
                    if (cash) account.CashPassword = a[25]; else account.Password = a[25];
                    session.Send(Wire.Compose(MessageHeader.CMD_ChangePassword, request.Arguments, 13, a[13], 21, a[21], 25, a[25]));
                    break;
                default:
                    session.Send(Wire.Error(110, "unknown command " + request.Command));
                    break;
            }
        }

        /// <summary>
        /// The account when the user exists and the (cash) password matches; otherwise sends the
        /// error and returns null.
        /// </summary>
        private Account Check(Session session, string username, string password, bool cash)
        {
            Account account = data.FindAccount(username);
            if (account == null)
                session.Send(Wire.Error(120, "no such user " + username));
            else if (password != (cash ? account.CashPassword : account.Password))
                session.Send(Wire.Error(cash ? 124 : 123, "wrong password for " + username));
            else
                return account;
            return null;
        }
    }
}
