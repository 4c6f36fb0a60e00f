using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Galtenix.Tests.Infrastructure
{
    /// <summary>
    /// A SOAP server on a free port of 127.0.0.1 for the stand-ins of outside services: each request's
    /// envelope is answered with the envelope Reply makes for it.
    /// </summary>
    internal abstract class LocalSoapServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string contentType;

        protected LocalSoapServer(string path, string contentType)
        {
            this.contentType = contentType;
            Url = FreeUrl(path);
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        /// <summary>An http address with the path on a port of 127.0.0.1 that nothing listens on.</summary>
        public static string FreeUrl(string path)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + path;
        }

        protected abstract XDocument Reply(XDocument request);

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string request;
                using (var reader = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8)) request = reader.ReadToEnd();
                var bytes = Encoding.UTF8.GetBytes(Reply(XDocument.Parse(request)).ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
