/*
 * Keeps one shared client for a login service that talks through a Connector. Login stores the
 * connection details and credentials in ConnectionData and opens the connection. When the
 * connector reports Connected, sendLogin builds the login message from those stored values. Each
 * incoming data message is routed by its parsed command to the public delegate callbacks for
 * session, error and password replies. Messages that carry passwords are sent with the real
 * values, but only copies with masked passwords are logged.
 */
using System;
using Torravo.Client.Common.Base;
using log4net;

namespace Torravo.Client.Common.Service {
    public class SSMService {
        /// <summary>
        /// The logger is named after the declaring type, found through reflection, so log lines
        /// from this class share one logger name.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public delegate void LoginResult(Model.LoginResultObject oLoginResult);
        public delegate void ErrorResult(Model.ErrorResultObject oErrorResult);
        public delegate void ChangePasswordResult(Model.ChangePasswordResultObject oChangePasswordResult);

        /// <summary>
        /// Created eagerly, and the constructor is private, so Instance always returns this same
        /// object and its single connector.
        /// </summary>
        private static SSMService instance = new SSMService();
        private Connector oConnector;
        /// <summary>
        /// Both flags are volatile, so any thread that reads them sees the latest value written.
        /// </summary>
        private volatile bool isConnected = false;
        private volatile bool isLoggedIn = false;
        private ConnectionData oConnectionData;

        /// <summary>
        /// Callers assign these public delegate fields; handleEvent invokes each one only when it
        /// is not null.
        /// </summary>
        public LoginResult OnLoginResult;
        public ErrorResult OnErrorResult;
        public ChangePasswordResult OnChangePasswordResult;

        private SSMService() {
            oConnector = new Connector(true);
            oConnectionData = new ConnectionData();
            
            // The handler is attached once, in the constructor, so every event from the shared
            // connector reaches connector_OnMessage.
            oConnector.OnMessage += new Connector.MessageEvent(connector_OnMessage);
        }

        public static SSMService Instance() {
            return instance;
        }

        /// <summary>
        /// While connected, Login returns early without storing the new values, so a second Login
        /// with another user is ignored until Disconnect or a Failed event clears the flag. Connect
        /// only opens the connection; the login message is sent later by sendLogin, when Connected
        /// arrives.
        /// </summary>
        public void Login(string ip, int port, string username, string password, string localIP) {
            if (isConnected) {
                logger.DebugFormat("Already connected to {0}:{1}", ip, port);
                return;
            }

            oConnectionData.setIP(ip);
            oConnectionData.setPort(port);
            oConnectionData.setUsername(username);
            oConnectionData.setPassword(password);
            oConnectionData.setLocalIP(localIP);
            
            oConnector.Connect(ip, port);
        }

        /// <summary>
        /// Sends only the logout message; it leaves the connection and the connected flag
        /// unchanged.
        /// </summary>
        public void Logout(String session) {
            Model.LogoutObject oLogout = new Model.LogoutObject();
            oLogout.Session = session;
            String sEventLogoutString = oLogout.ToString();
            logger.Info(sEventLogoutString);
            oConnector.Send(sEventLogoutString);
        }

        /// <summary>
        /// Uses the credentials stored by the last Login; before any Login those values are null. A
        /// second object with a masked password is logged, so the real password does not reach the
        /// log.
        /// </summary>
        public void CheckPassword() {
            Model.CheckPasswordObject oCheck = new Model.CheckPasswordObject();
            oCheck.Username = oConnectionData.getUsername();
            oCheck.Password = oConnectionData.getPassword();
            String sCheckPasswordString = oCheck.ToString();
            Model.CheckPasswordObject oLog = new Model.CheckPasswordObject();
            oLog.Username = oConnectionData.getUsername();
            oLog.Password = "******";
            logger.Info(oLog.ToString());
            oConnector.Send(sCheckPasswordString);
        }

        /// <summary>
        /// Send runs before the masking, so the string that is sent is built while the real
        /// passwords are still set; the object that is logged has both passwords overwritten.
        /// </summary>
        public void ChangePassword(String username, String oldPassword, String newPassword) {
            Model.ChangePasswordObject oPassword = new Model.ChangePasswordObject();
            oPassword.Username = username;
            oPassword.OldPassword = oldPassword;
            oPassword.NewPassword = newPassword;

            oConnector.Send(oPassword.ToString());

            Model.ChangePasswordObject oLog = oPassword.Clone();
            oLog.OldPassword = "******";
            oLog.NewPassword = "******";
            logger.Info(oLog.ToString());
        }

        /// <summary>
        /// Follows the same order as ChangePassword: send the real values, then log the Clone
        /// result with both passwords masked.
        /// </summary>
        public void ChangeCashPassword(String username, String oldPassword, String newPassword) {
            Model.ChangeCashPasswordObject oPassword = new Model.ChangeCashPasswordObject();
            oPassword.Username = username;
            oPassword.OldPassword = oldPassword;
            oPassword.NewPassword = newPassword;

            oConnector.Send(oPassword.ToString());

            Model.ChangeCashPasswordObject oLog = oPassword.Clone();
            oLog.OldPassword = "******";
            oLog.NewPassword = "******";
            logger.Info(oLog.ToString());
        }

        /// <summary>
        /// Runs only from the Connected case, after Login has stored its values; the port is sent
        /// as text.
        /// </summary>
        private void sendLogin() {
            Model.LoginObject oLogin = new Model.LoginObject();
            
            oLogin.Username = oConnectionData.getUsername();
            oLogin.Password = oConnectionData.getPassword();
            oLogin.TargetIP = oConnectionData.getIP().ToString();
            oLogin.TargetPort = oConnectionData.getPort().ToString();
            oLogin.LocalIP = oConnectionData.getLocalIP();

            oConnector.Send(oLogin.ToString());

            Model.LoginObject oLog = oLogin.Clone();
            oLog.Password = "******";
            logger.Info(oLog.ToString());
        }

        /// <summary>
        /// Acts only when connected; clearing the flag afterwards lets a later Login connect again.
        /// </summary>
        public void Disconnect() {
            if (isConnected) {
                oConnector.Disconnect();
                isConnected = false;
                logger.Info("Disconnect SSM");
            }
        }
        //============EVENT==========================

        private void connector_OnMessage(ConnectorData oData) {
            // Connected sets the flag and Failed, a lost connection, clears it, so a later Login
            // can connect again; Connecting, Disconnected and Error are ignored.
            switch (oData.Event) {
                case ConnectorEvent.Connecting:
                    break;
                case ConnectorEvent.Connected:
                    isConnected = true;
                    sendLogin();
                    break;
                case ConnectorEvent.Failed:
                    isConnected = false;
                    break;
                // Only Data events carry a server message to parse and dispatch.
                case ConnectorEvent.Data:
                    handleEvent(oData.Message);
                    break;
                case ConnectorEvent.Disconnected:
                    break;
                case ConnectorEvent.Error:
                    break;
            }

        }

        /// <summary>
        /// Commands other than the three matched here are dropped without logging. Session and
        /// error replies are logged in full before dispatch, but the password reply is logged as a
        /// fixed masked string.
        /// </summary>
        private void handleEvent(string message) {
            String sCommand = MessageParser.ParseCommand(message);
            switch (sCommand) {
                case "session":
                    logger.Info(message);
                    if (OnLoginResult != null)
                        OnLoginResult(Model.LoginResultObject.Parse(message));
                    break;

                case "error":
                    logger.Info(message);
                    if (OnErrorResult != null)
                        OnErrorResult(Model.ErrorResultObject.Parse(message));
                    break;

                case "password":
                    logger.Info("password|******|******|");
                    if (OnChangePasswordResult != null)
                        OnChangePasswordResult(Model.ChangePasswordResultObject.Parse(message));
                    break;
            }
        }

        /// <summary>
        /// Holds the values from the most recent accepted Login; until then the strings are null
        /// and the port is 0.
        /// </summary>
        private class ConnectionData {
            private string ip;
            private int port;
            private string username;
            private string password;
            private string localIP;

            public void setIP(string value) {
                ip = value;
            }

            public string getIP() {
                return ip;
            }

            public void setPort(int value) {
                port = value;
            }

            public int getPort() {
                return port;
            }

            public void setUsername(string value) {
                username = value;
            }

            public string getUsername() {
                return username;
            }

            public void setPassword(string value) {
                password = value;
            }

            public string getPassword() {
                return password;
            }

            public void setLocalIP(string value) {
                localIP = value;
            }

            public string getLocalIP() {
                return localIP;
            }
        }
    }
}
