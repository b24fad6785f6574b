/*
 * Keeps one shared connection to a data-distribution server and turns its events into subscription
 * results for callers. Login stores the host, port and logged-in user and starts the connection.
 * When the connector reports Connected, the service marks itself connected and sends a verify
 * message built from that stored user. The Sub methods each send a subscription tagged with a
 * handle string. Incoming "image" and "update" messages are routed back to the public callback
 * fields by matching their first argument against those handles, and a Failed event clears the
 * connected state and raises OnLostConnection.
 */
using System;
using Torravo.Client.Common.Base;
using log4net;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Service
{
    public class DDSService
    {
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The single instance, created when the class is first used; the constructor is private,
        /// so Instance is the only way to reach it.
        /// </summary>
        private static readonly DDSService DDS = new DDSService();

        private Connector _Connector;
        /// <summary>
        /// Set only by the Connected event and cleared by Disconnect and Failed; volatile so a
        /// write on one thread is seen by reads on another.
        /// </summary>
        private volatile bool _IsConnected = false;

        private class ServerObject
        {
            private string HostName;
            private int Port;
            private LoginResultObject User;

            public string GetHostName()
            {
                return HostName;
            }

            public void SetHostName(string value)
            {
                HostName = value;
            }

            public int GetPort()
            {
                return Port;
            }

            public void SetPort(int value)
            {
                Port = value;
            }

            public LoginResultObject GetUser()
            {
                return User;
            }

            public void SetUser(LoginResultObject value)
            {
                User = value;
            }
        }

        private ServerObject Server = new ServerObject();

        /// <summary>
        /// These strings tag outgoing subscriptions and are compared with the first argument of
        /// replies; a price handle is this prefix plus the symbol, so any reply whose tag starts
        /// with the prefix counts as a price result.
        /// </summary>
        private string _PriceHandlePrefix = "hdl_";
        /// <summary>
        /// Not constant: each price-list reply that names a next group replaces this value, so
        /// later replies and later SubPriceList calls use the newest group name.
        /// </summary>
        private string _GroupHandle = "handle_GROUP";
        private string _ExchangeOrderHandle = "handle_exorder";
        private string _ExchangeTradeHandle = "handle_extrade";
        private string _AnnouncementHandle = "handle_ann";
        private string _NewsHandle = "handle_news";

        public delegate void SubPriceResult(SubPriceResultObject oSubPriceResult);
        /// <summary>
        /// Callback fields are invoked from the message handler, inside the connector's OnMessage
        /// event, and are skipped when null.
        /// </summary>
        public SubPriceResult OnSubPriceResult = null;

        public delegate void SubPriceResult1(SubPriceResultObject oSubPriceResult);
        public SubPriceResult1 OnSubPriceResult1 = null;

        public delegate void SubPriceListResult(SubPriceListResultObject oSubPriceListResult);
        public SubPriceListResult OnSubPriceListResult = null;

        public delegate void LostConnection();
        public LostConnection OnLostConnection = null;

        public delegate void SubAnnouncementResult(SubAnnouncementResultObject oSubAnnouncementResult);
        public SubAnnouncementResult OnSubAnnouncementResult = null;

        private DDSService()
        {
            // Subscribing here means every connector event reaches connector_OnMessage for the
            // whole life of the singleton.
            _Connector = new Connector(true);
            _Connector.OnMessage += new Connector.MessageEvent(connector_OnMessage);
        }

        public static DDSService Instance()
        {
            return DDSService.DDS;
        }

        public void Login(string ip, int port, LoginResultObject oUser)
        {
            // A second Login while connected is ignored, keeping the first host, port and user.
            if (_IsConnected)
            {
                Logger.DebugFormat("Already connected to {0}:{1}", ip, port);
                return;
            }

            // The user must be stored before Connect, because the Connected event builds the
            // verify message from it.
            Server.SetHostName(ip);
            Server.SetPort(port);
            Server.SetUser(oUser);

            _Connector.Connect(ip, port);
        }

        public void Disconnect()
        {
            // Does nothing when not connected; the flag is cleared right after the connector is
            // told to disconnect.
            if (_IsConnected)
            {
                _Connector.Disconnect();
                _IsConnected = false;
                Logger.Info("Disconnect DDS");
            }
        }

        public void SubPrice(string symbol)
        {
            SubPriceObject oSubPriceObject = new SubPriceObject();
            oSubPriceObject.Symbol = symbol;
            oSubPriceObject.Handle = _PriceHandlePrefix + symbol;
            string sMessage = oSubPriceObject.ToString();
            Logger.Info(sMessage);

            // Sends whether or not the service is connected.
            _Connector.Send(sMessage);
        }

        public void SubPriceList()
        {
            SubPriceListObject oSubPriceListObject = new SubPriceListObject();
            oSubPriceListObject.GroupName = _GroupHandle;
            string sMessage = oSubPriceListObject.ToString();
            Logger.Info(sMessage);

            _Connector.Send(sMessage);
        }

        public void SubExchangeOrder(string exchangeName)
        {
            SubExOrderObject oSubExOrderObject = new SubExOrderObject();
            oSubExOrderObject.ExchangeName = exchangeName;
            oSubExOrderObject.Handle = _ExchangeOrderHandle;
            string sMessage = oSubExOrderObject.ToString();
            Logger.Info(sMessage);

            _Connector.Send(sMessage);
        }

		public void SubExchangeTrade(string exchangeName){
			SubExTradeObject oSubExTradeObject = new SubExTradeObject ();
			oSubExTradeObject.ExchangeName = exchangeName;
			oSubExTradeObject.Handle = _ExchangeTradeHandle;
			string sMessage = oSubExTradeObject.ToString ();
			Logger.Info (sMessage);

			_Connector.Send (sMessage);
		}

        public void SubAnnouncement()
        {
            SubAnnouncementObject oSubAnnouncementObject = new SubAnnouncementObject();
            oSubAnnouncementObject.Handle = _AnnouncementHandle;
            string sMessage = oSubAnnouncementObject.ToString();
            Logger.Info(sMessage);

            _Connector.Send(sMessage);
        }

        public void SubNews()
        {
            SubNewsObject oSubNewsObject = new SubNewsObject();
            oSubNewsObject.Handle = _NewsHandle;
            string sMessage = oSubNewsObject.ToString();
            Logger.Info(sMessage);

            _Connector.Send(sMessage);
        }

        private void SendVerify()
        {
            VerifyObject oVerifyObject = new VerifyObject();
            // Server.GetUser() is null until Login runs, so verify can only be built after a
            // Login.
            oVerifyObject.Session = Server.GetUser().Session;
            oVerifyObject.UserNO = Server.GetUser().UserNO;
            string sMessage = oVerifyObject.ToString();
            Logger.Info("Send verify");

            _Connector.Send(sMessage);
        }

        private void HandleEvent(string vsMessage)
        {
            // The command picks the branch; messages with any other command fall through the
            // switch and are dropped.
            string sCommand = MessageParser.ParseCommand(vsMessage);
            string sHeadArg = null;

            switch (sCommand)
            {
                case "image":
                    {
                        Logger.Info(vsMessage);
                        sHeadArg = MessageParser.ParseFirstArgument(vsMessage);
                        // Each price callback gets the result of its own Parse call, so the
                        // message is parsed once per non-null handler.
                        if (sHeadArg.StartsWith(_PriceHandlePrefix))
                        {
                            if (OnSubPriceResult != null)
                            {
                                OnSubPriceResult(SubPriceResultObject.Parse(vsMessage));
                            }
                            if (OnSubPriceResult1 != null)
                            {
                                OnSubPriceResult1(SubPriceResultObject.Parse(vsMessage));
                            }
                        }
                        else if (sHeadArg == _GroupHandle)
                        {
                            SubPriceListResultObject oSubPriceListResult = SubPriceListResultObject.Parse(vsMessage);
                            if (OnSubPriceListResult != null)
                            {
                                OnSubPriceListResult(oSubPriceListResult);
                            }

                            // Price lists arrive in groups: while a reply names a NextGroup, the
                            // handle moves to it and that group is requested, and the chain stops
                            // at the first reply with an empty NextGroup; for example a reply to
                            // handle_GROUP naming G2, followed by a reply to G2 naming nothing,
                            // sends exactly one extra request, for G2.
                            if (!string.IsNullOrEmpty(oSubPriceListResult.NextGroup))
                            {
                                _GroupHandle = oSubPriceListResult.NextGroup;
                                SubPriceListObject oSubPriceListObject = new SubPriceListObject();
                                oSubPriceListObject.GroupName = _GroupHandle;
                                _Connector.Send(oSubPriceListObject.ToString());
                            }
                        }
                        else if (sHeadArg == _AnnouncementHandle)
                        {
                            if (OnSubAnnouncementResult != null)
                            {
                                OnSubAnnouncementResult(SubAnnouncementResultObject.Parse(vsMessage));
                            }
                        }
                    }
                    break;

                // Updates are routed only for price handles; group and announcement handles are
                // matched only in the image branch.
                case "update":
                    {
                        sHeadArg = MessageParser.ParseFirstArgument(vsMessage);
                        if (sHeadArg.StartsWith(_PriceHandlePrefix))
                        {
                            if (OnSubPriceResult != null)
                            {
                                OnSubPriceResult(SubPriceResultObject.Parse(vsMessage));
                            }
                            if (OnSubPriceResult1 != null)
                            {
                                OnSubPriceResult1(SubPriceResultObject.Parse(vsMessage));
                            }
                        }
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
                        // The flag is set before verify is sent, so any Login call from here on
                        // returns early.
                        _IsConnected = true;
                        SendVerify();
                    }
                    break;
                case ConnectorEvent.Data:
                    {
                        HandleEvent(vData.Message);
                    }
                    break;
                // The connected flag is cleared, so a later Login can connect again.
                case ConnectorEvent.Failed:
                    _IsConnected = false;
                    // OnLostConnection runs after the flag is cleared, so a handler that calls
                    // Login starts a new connection instead of being ignored.
                    if (OnLostConnection != null)
                    {
                        OnLostConnection();
                    }
                    break;
            }
        }
    }
}
