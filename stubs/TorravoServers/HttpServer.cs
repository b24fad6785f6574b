// Stand-in for the report and update servers (HTTP).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;

namespace TorravoServers
{
    /// <summary>
    /// Answers GET /report/{balance|cashflow|openposition|closeposition|limitorder}?account=&amp;start=&amp;end=
    /// with the list from the ITS ledger, and GET /update with the version the client may update
    /// to, both as XML written with XmlSerializer.
    /// </summary>
    public class HttpServer
    {
        /// <summary>
        /// The update reply; the client reads it as its UpdateConfigObject.
        /// </summary>
        [XmlRoot("Config")]
        public class UpdateConfig
        {
            public string SoftServer { get; set; }
            public string SoftVersion { get; set; }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly ItsServer its;
        private readonly UpdateConfig update;

        public int Port { get; private set; }

        /// <summary>
        /// The client's own version "1.0.18" is published, so it does not update, unless
        /// update.txt in the folder names another version (and the address of its package).
        /// </summary>
        public HttpServer(ItsServer its, string folder)
        {
            this.its = its;
            update = new UpdateConfig { SoftVersion = "1.0.18" };
            if (File.Exists(Path.Combine(folder, "update.txt")))
            {
                var row = StandInData.Read(folder, "update.txt")[0];
                update.SoftServer = row["softServer"];
                update.SoftVersion = row["softVersion"];
            }
        }

        /// <summary>
        /// Port 0 takes a free port, which Port then tells.
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            if (update.SoftServer == null) update.SoftServer = "http://127.0.0.1:" + port + "/update";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Answer(context));
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            object body = null;
            try
            {
                if (path == "/update")
                    body = update;
                else if (path.StartsWith("/report/"))
                    body = its.Report(path.Substring("/report/".Length), request.QueryString["account"], request.QueryString["start"], request.QueryString["end"]);
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    new XmlSerializer(body.GetType()).Serialize(context.Response.OutputStream, body);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("HttpServer: {0} on {1}", e.Message, request.Url);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }
}
