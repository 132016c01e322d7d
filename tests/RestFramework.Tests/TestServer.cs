/*
 * Local HTTP test double. The constructor claims a free loopback port, starts an HttpListener on
 * it and runs Serve in the background. Tests call Answer to fill the reply table before sending
 * requests, then read Requests and each Received record's Text or Body. Dispose closes the
 * listener, which ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.RestFramework.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that answers each path as the test sets, "*" for any other
    /// path, and records what it received.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, (HttpStatusCode Status, string Body, string[] Headers)> _replies = new();

        public List<Received> Requests { get; } = new();

        public string Url { get; }

        public TestServer()
        {
            Url = $"http://127.0.0.1:{FreePort()}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The task is discarded; Serve ends on its own when the listener closes.
            _ = Task.Run(Serve);
        }

        /// <summary>
        /// A port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            // Port 0 lets the OS pick an unused port; the listener is stopped at once, so the port
            // is left free.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Sets the reply for a path; headers are given as name, value, name, value...
        /// </summary>
        public void Answer(string path, HttpStatusCode status, string body, params string[] headers)
        {
            // Setting the same path again replaces the earlier reply.
            _replies[path] = (status, body, headers);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync fails once Dispose closes the listener; returning here ends
                    // the loop.
                    return;
                }

                var body = new MemoryStream();
                // The whole request body is read before replying, so Received holds it even when
                // no reply is set.
                context.Request.InputStream.CopyTo(body);
                string path = context.Request.Url.AbsolutePath;
                // Requests is locked because this loop runs on a pool thread while tests read the
                // list.
                lock (Requests)
                {
                    Requests.Add(new Received(context.Request.HttpMethod, path, context.Request.Headers, body.ToArray()));
                }

                // Lookup order is the exact path, then "*", then an empty 404.
                if (!_replies.TryGetValue(path, out var reply) && !_replies.TryGetValue("*", out reply))
                {
                    reply = (HttpStatusCode.NotFound, string.Empty, Array.Empty<string>());
                }
                context.Response.StatusCode = (int)reply.Status;
                // Headers go in pairs: index i is the name and i + 1 the value.
                for (int i = 0; i < reply.Headers.Length; i += 2)
                {
                    context.Response.Headers[reply.Headers[i]] = reply.Headers[i + 1];
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
                // The content length is set before the body is written.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }
    }

    internal record Received(string Method, string Path, NameValueCollection Headers, byte[] Body)
    {
        public string Text => Encoding.UTF8.GetString(Body);
    }
}
