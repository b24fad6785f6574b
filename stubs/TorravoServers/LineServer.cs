// Stand-in for the trading servers: the TCP part shared by the SSM, DDS and ITS stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TorravoServers
{
    /// <summary>
    /// One connected client: reads its lines and writes replies, one message a line.
    /// </summary>
    public class Session
    {
        private readonly StreamWriter writer;
        private readonly object writeLock = new object();

        public Session(TcpClient client)
        {
            Client = client;
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
            Items = new Dictionary<string, object>();
        }

        public TcpClient Client { get; private set; }

        /// <summary>
        /// What a server keeps for this connection (logged-in user, subscriptions, ...).
        /// </summary>
        public Dictionary<string, object> Items { get; private set; }

        public bool Closed { get; private set; }

        public void Send(string message)
        {
            lock (writeLock)
            {
                if (Closed) return;
                try
                {
                    writer.Write(message + "\n");
                    writer.Flush();
                }
                catch (IOException)
                {
                    Closed = true;
                }
                catch (ObjectDisposedException)
                {
                    Closed = true;
                }
            }
        }

        public void Close()
        {
            lock (writeLock)
            {
                Closed = true;
                Client.Close();
            }
        }
    }

    /// <summary>
    /// A TCP server on 127.0.0.1 that hands every line a client sends to HandleLine.
    /// </summary>
    public abstract class LineServer
    {
        private TcpListener listener;
        private readonly List<Session> sessions = new List<Session>();

        public int Port { get; private set; }

        /// <summary>
        /// Starts listening; port 0 takes a free port, which Port then tells.
        /// </summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            foreach (Session session in Sessions) session.Close();
        }

        /// <summary>
        /// The clients connected now.
        /// </summary>
        public List<Session> Sessions
        {
            get { lock (sessions) { sessions.RemoveAll(s => s.Closed); return new List<Session>(sessions); } }
        }

        protected abstract void HandleLine(Session session, string line);

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Session session = new Session(client);
                    lock (sessions) sessions.Add(session);
                    Thread thread = new Thread(() => ReadLoop(session));
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ReadLoop(Session session)
        {
            try
            {
                StreamReader reader = new StreamReader(session.Client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    try
                    {
                        HandleLine(session, line);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("{0}: {1} on {2}", GetType().Name, e.Message, line);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            session.Close();
        }
    }
}
