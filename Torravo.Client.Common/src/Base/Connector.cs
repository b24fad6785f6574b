using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net;

namespace Torravo.Client.Common.Base
{
    /// <summary>
    /// One TCP text connection. Messages are UTF-8 lines; every line received is raised as one
    /// Data event. All events are raised on the connector's own thread.
    /// </summary>
    public class Connector
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Connector));

        public delegate void MessageEvent(ConnectorData data);

        public event MessageEvent OnMessage;

        private readonly bool _ConnectOnThread;
        private readonly object _SendLock = new object();
        private TcpClient _Client;
        private StreamWriter _Writer;
        /// <summary>
        /// Lines sent by other threads while the connection is being opened; they go out after
        /// the Connected handlers, so what those handlers send (a login or verify) comes first.
        /// </summary>
        private List<string> _Pending;
        private int _OpeningThreadId;

        /// <summary>
        /// With connectOnThread the connection is opened on the reading thread, so Connect returns
        /// at once; otherwise Connect opens it before it returns and only reading runs on the thread.
        /// </summary>
        public Connector(bool connectOnThread)
        {
            _ConnectOnThread = connectOnThread;
        }

        public void Connect(string host, int port)
        {
            TcpClient client = new TcpClient();
            lock (_SendLock)
            {
                _Client = client;
                _Pending = new List<string>();
            }
            if (_ConnectOnThread)
            {
                Thread thread = new Thread(() => { if (Open(client, host, port)) Read(client); });
                thread.IsBackground = true;
                thread.Start();
            }
            else if (Open(client, host, port))
            {
                Thread thread = new Thread(() => Read(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public void Send(string message)
        {
            lock (_SendLock)
            {
                if (_Pending != null && Thread.CurrentThread.ManagedThreadId != _OpeningThreadId)
                {
                    _Pending.Add(message);
                    return;
                }
                if (_Writer == null)
                {
                    Logger.Warn("Not connected, message dropped");
                    return;
                }
                try
                {
                    _Writer.Write(message + "\n");
                    _Writer.Flush();
                }
                catch (Exception e)
                {
                    Logger.Error("Send failed", e);
                    Raise(ConnectorEvent.Error, e.Message);
                }
            }
        }

        public void Disconnect()
        {
            lock (_SendLock)
            {
                _Writer = null;
                _Pending = null;
                if (_Client != null)
                {
                    _Client.Close();
                    _Client = null;
                }
            }
        }

        private bool Open(TcpClient client, string host, int port)
        {
            lock (_SendLock)
            {
                _OpeningThreadId = Thread.CurrentThread.ManagedThreadId;
            }
            Raise(ConnectorEvent.Connecting, null);
            try
            {
                client.Connect(host, port);
                lock (_SendLock)
                {
                    _Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Connect to {0}:{1} failed", host, port), e);
                lock (_SendLock)
                {
                    _Pending = null;
                }
                Raise(ConnectorEvent.Failed, e.Message);
                return false;
            }
            Raise(ConnectorEvent.Connected, null);
            List<string> pending;
            lock (_SendLock)
            {
                pending = _Pending;
                _Pending = null;
            }
            if (pending != null)
            {
                foreach (string message in pending)
                {
                    Send(message);
                }
            }
            return true;
        }

        private void Read(TcpClient client)
        {
            string error = "closed by the server";
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        Raise(ConnectorEvent.Data, line);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            // Closing the connection from this side (Disconnect, or a new Connect) ends the read
            // as a disconnect; any other end of a connection that was up is a failure.
            bool asked;
            lock (_SendLock)
            {
                asked = _Client != client;
            }
            if (asked)
            {
                Raise(ConnectorEvent.Disconnected, null);
            }
            else
            {
                Logger.Warn("Connection lost: " + error);
                Raise(ConnectorEvent.Failed, error);
            }
        }

        private void Raise(ConnectorEvent ev, string message)
        {
            MessageEvent handler = OnMessage;
            if (handler != null)
            {
                handler(new ConnectorData { Event = ev, Message = message });
            }
        }
    }
}
