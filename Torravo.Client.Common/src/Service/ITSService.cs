/*
 * Runs the single trading connection for the process. Login stores the user and connects; when the
 * connector reports Connected, the service sends a verify message built from that user. From then
 * on each data message is read by command and, if the matching public delegate is set, handed to
 * it parsed. Queries and orders are composed into message text and written to the connector, and
 * heartbeats repeat one composed message on a timer. A Failed event clears the connected flag and
 * raises OnLostConnection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Service
{
    /// <summary>
    /// Process-wide singleton that owns the one trading connection, sends account queries and
    /// orders, keeps the session alive with heartbeats and routes server replies to the public
    /// delegate fields.
    /// </summary>
    public class ITSService
    {
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Built when the type is first used; Instance always returns this object, so every caller
        /// shares one connector, one user and one set of handlers.
        /// </summary>
        private static readonly ITSService ITS = new ITSService();

        private Connector _Connector;
        /// <summary>
        /// Set by connector_OnMessage and read by Login and Disconnect; volatile makes each write
        /// visible to reads on other threads.
        /// </summary>
        private volatile bool _IsConnected = false;
        /// <summary>
        /// Stored by Login before Connect, so SendVerify can use it after the connector reports
        /// Connected.
        /// </summary>
        private LoginResultObject _User;
        private Timer _HeartbeatTimer;
        /// <summary>
        /// Guards _HeartbeatTimer, so a start and a stop on different threads cannot leave two
        /// timers running.
        /// </summary>
        private readonly object _HeartbeatSync = new object();

        public delegate void AccountBasicResult(AccountBasicResultObject oAccountBasicResult);
        /// <summary>
        /// Handler fields are public and replaced by plain assignment; null means the reply is
        /// dropped, and each handler runs on whatever thread delivers the connector's message.
        /// </summary>
        public AccountBasicResult OnAccountBasicResult = null;

        public delegate void AccountCaptialResult(AccountCaptialResultObject oAccountCaptialResult);
        public AccountCaptialResult OnAccountCaptialResult = null;

        public delegate void AccountPositionResult(AccountPositionResultObject oAccountPositionResult);
        public AccountPositionResult OnAccountPositionResult = null;

        public delegate void OrderBook(OrderBookObject oOrderBook);
        public OrderBook OnOrderBook = null;

        public delegate void OrderBookError(OrderBookErrorObject oOrderBookError);
        public OrderBookError OnOrderBookError = null;

        public delegate void ErrorResult(ErrorResultObject oErrorResult);
        public ErrorResult OnErrorResult = null;

        public delegate void LogoutForceResult(LogoutForceResultObject oLogoutForceResult);
        public LogoutForceResult OnLogoutForceResult = null;

        public delegate void SummaryITSResult(SummaryITSResultObject oSummaryITSResult);
        public SummaryITSResult OnSummaryITSResult = null;

        public delegate void LostConnection();
        public LostConnection OnLostConnection = null;

        public delegate void AnnouncementResult(QueryAnnounceResultObject oAnnouncementResult);
        public AnnouncementResult OnAnnouncementResult = null;

        private ITSService()
        {
            // The handler is attached once for the life of the process, because this private
            // constructor runs only for the singleton.
            _Connector = new Connector(true);
            _Connector.OnMessage += new Connector.MessageEvent(connector_OnMessage);
        }

        public static ITSService Instance()
        {
            return ITSService.ITS;
        }

        public void Login(string ip, int port, LoginResultObject oUser)
        {
            // The guard sees only a connection the connector has already reported, so a second
            // Login before Connected arrives still calls Connect and replaces _User.
            if (_IsConnected)
            {
                Logger.DebugFormat("Already connected to {0}:{1}", ip, port);
                return;
            }

            _User = oUser;
            _Connector.Connect(ip, port);
        }

        public void Disconnect()
        {
            // The heartbeat timer is separate and is stopped only by StopHeartbeat.
            if (_IsConnected)
            {
                _Connector.Disconnect();
                _IsConnected = false;
                Logger.Info("Disconnect ITS");
            }
        }

        /// <summary>
        /// Sends a heartbeat with the session at half the timeout (in seconds), so one late beat
        /// does not let the session lapse. A second call replaces the running heartbeat.
        /// </summary>
        public void StartHeartbeat(int timeout, string session, string username)
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_Heartbeat;
            oMsg.Attributes.Add(192, session);
            oMsg.Attributes.Add(13, username);
            // The text is composed once and every tick resends it, so a new session or user needs
            // a new StartHeartbeat call.
            string sMessage = MessageComposer.Compose(oMsg);
            // The timeout in seconds times 500 gives half of it in milliseconds, floored at 1000:
            // timeout 30 gives 15000, timeout 1 gives 500, which is raised to 1000, and 0 or a
            // negative timeout gives 1000.
            int period = Math.Max(1000, timeout * 500);
            lock (_HeartbeatSync)
            {
                // Monitor locks are reentrant, so calling StopHeartbeat while this thread holds
                // the same lock does not deadlock.
                StopHeartbeat();
                // The first beat comes after one period, not at once, and each tick runs on a
                // thread-pool thread.
                _HeartbeatTimer = new Timer(state => _Connector.Send(sMessage), null, period, period);
            }
        }

        public void StopHeartbeat()
        {
            lock (_HeartbeatSync)
            {
                if (_HeartbeatTimer != null)
                {
                    _HeartbeatTimer.Dispose();
                    _HeartbeatTimer = null;
                }
            }
        }

        public void GetAccountBasic(string user)
        {
            // Each account query carries one attribute, 13, holding the user name.
            SendQuery(MessageHeader.CMD_AccountBasic, 13, user);
        }

        public void GetAccountCaptial(string user)
        {
            SendQuery(MessageHeader.CMD_AccountCaptial, 13, user);
        }

        public void GetAccountPosition(string user)
        {
            SendQuery(MessageHeader.CMD_AccountPosition, 13, user);
        }

        /// <summary>
        /// Asks to be told when the login holding this device state key is replaced by another.
        /// </summary>
        public void MonitorForceLogout(string deviceStateKey)
        {
            // Uses the same command as the forced-logout notice, and HandleEvent routes any
            // message under this command to OnLogoutForceResult.
            SendQuery(MessageHeader.CMD_LogoutForce, 193, deviceStateKey);
        }

        public void GetSummaryITS()
        {
            // Before any Login, _User is null and the query goes out with a null session.
            SendQuery(MessageHeader.CMD_SummaryITS, 192, _User == null ? null : _User.Session);
        }

        /// <summary>
        /// An empty range is not applied. Each announcement found comes back as its own reply.
        /// </summary>
        public void QueryAnnouncement(string counterParty, string publishStart, string publishEnd, string expireStart, string expireEnd)
        {
            MessageTO oMsg = new MessageTO();
            oMsg.Command = MessageHeader.CMD_QueryAnnounce;
            oMsg.Attributes.Add(45, counterParty);
            oMsg.Attributes.Add(764, publishStart);
            oMsg.Attributes.Add(765, publishEnd);
            oMsg.Attributes.Add(766, expireStart);
            oMsg.Attributes.Add(767, expireEnd);
            Send(MessageComposer.Compose(oMsg));
        }

        public void PlaceOrder(OrderObject oOrder)
        {
            // The request text is composed before the copy is masked, so the password sent is the
            // real one; setting the copy's AccountPassword leaves oOrder's own value unchanged.
            string sMessage = oOrder.ToString();
            // The request carries the account password in clear text, so a masked copy is logged.
            OrderObject oLog = oOrder.Clone();
            oLog.AccountPassword = "******";
            Logger.Info(oLog.ToString());
            // The request goes straight to the connector rather than through Send, which would log
            // the unmasked text.
            _Connector.Send(sMessage);
        }

        /// <summary>
        /// The legs of a group go one after the other, in list order.
        /// </summary>
        public void PlaceOrder(List<OrderObject> lOrder)
        {
            // Legs go out without waiting for any reply, so a refused leg does not stop later
            // ones; an empty list sends nothing and a null list throws.
            foreach (OrderObject oOrder in lOrder)
            {
                PlaceOrder(oOrder);
            }
        }

        public void CancelOrder(OrderCancelOrder oCancelOrder)
        {
            // Cancel and change requests carry the account password, so only the order number and
            // the values are logged, and the text bypasses Send.
            Logger.InfoFormat("Cancel order {0}", oCancelOrder.OrderNumber);
            _Connector.Send(oCancelOrder.ToString());
        }

        public void ChangeOrder(OrderChangeObject oChangeObject)
        {
            Logger.InfoFormat("Change order {0}: {1} x {2}", oChangeObject.OrderNumber, oChangeObject.LimitedPrice, oChangeObject.Qty);
            _Connector.Send(oChangeObject.ToString());
        }

        private void SendQuery(string command, int number, string value)
        {
            // Builds a message with one attribute; a null value is still added under its number.
            MessageTO oMsg = new MessageTO();
            oMsg.Command = command;
            oMsg.Attributes.Add(number, value);
            Send(MessageComposer.Compose(oMsg));
        }

        private void Send(string sMessage)
        {
            // Logs the full text, so it is used only by SendQuery and QueryAnnouncement, whose
            // messages carry no account password.
            Logger.Info(sMessage);
            _Connector.Send(sMessage);
        }

        private void SendVerify()
        {
            VerifyObject oVerifyObject = new VerifyObject();
            // Requires _User, which Login sets before connecting; a Connected event without a
            // prior Login would throw NullReferenceException here.
            oVerifyObject.Session = _User.Session;
            oVerifyObject.UserNO = _User.UserNO;
            Logger.Info("Send verify");

            _Connector.Send(oVerifyObject.ToString());
        }

        private void HandleEvent(string vsMessage)
        {
            // Commands with no case below are ignored, and when the matching handler is null the
            // message is not parsed at all.
            string sCommand = MessageParser.ParseCommand(vsMessage);
            // The order reports and the error replies are logged; the rest are routine.
            switch (sCommand)
            {
                case MessageHeader.CMD_AccountBasic:
                    if (OnAccountBasicResult != null)
                    {
                        OnAccountBasicResult(AccountBasicResultObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_AccountCaptial:
                    if (OnAccountCaptialResult != null)
                    {
                        OnAccountCaptialResult(AccountCaptialResultObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_AccountPosition:
                    if (OnAccountPositionResult != null)
                    {
                        OnAccountPositionResult(AccountPositionResultObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_OrderBook:
                    Logger.Info(vsMessage);
                    if (OnOrderBook != null)
                    {
                        OnOrderBook(OrderBookObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_OrderBookError:
                    Logger.Info(vsMessage);
                    if (OnOrderBookError != null)
                    {
                        OnOrderBookError(OrderBookErrorObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_Error:
                    Logger.Info(vsMessage);
                    if (OnErrorResult != null)
                    {
                        OnErrorResult(ErrorResultObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_LogoutForce:
                    Logger.Info(vsMessage);
                    if (OnLogoutForceResult != null)
                    {
                        OnLogoutForceResult(LogoutForceResultObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_SummaryITS:
                    if (OnSummaryITSResult != null)
                    {
                        OnSummaryITSResult(SummaryITSResultObject.Parse(vsMessage));
                    }
                    break;
                case MessageHeader.CMD_QueryAnnounce:
                    if (OnAnnouncementResult != null)
                    {
                        OnAnnouncementResult(QueryAnnounceResultObject.Parse(vsMessage));
                    }
                    break;
            }
        }

        private void connector_OnMessage(ConnectorData vData)
        {
            switch (vData.Event)
            {
                case ConnectorEvent.Connected:
                    {
                        // The flag is set before the verify goes out, so a Login during
                        // verification returns early.
                        _IsConnected = true;
                        SendVerify();
                    }
                    break;
                case ConnectorEvent.Data:
                    {
                        HandleEvent(vData.Message);
                    }
                    break;
                case ConnectorEvent.Failed:
                    // Clears the flag so a later Login connects again, then tells the handler if
                    // one is set.
                    _IsConnected = false;
                    if (OnLostConnection != null)
                    {
                        OnLostConnection();
                    }
                    break;
            }
        }
    }
}
