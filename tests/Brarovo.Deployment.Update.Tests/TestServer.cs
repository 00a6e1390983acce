/*
 * Runs a local HTTP server for tests. The constructor binds a free loopback port and starts a loop
 * that hands each request to the caller's handler on its own task. Files builds such a server from
 * a path-to-text map, and Until polls a condition for tests that wait on background work.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Brarovo.Deployment.Update.Tests
{
    /// <summary>An HttpListener on http://127.0.0.1 that answers each request with the handler given.</summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public TestServer(Func<HttpListenerContext, Task> handle)
        {
            // Port 0 makes the OS pick a free port, which is read and then released so
            // HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Uri = new Uri($"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
            probe.Stop();
            listener.Prefixes.Add(Uri.ToString());
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    // A slow handler does not block accepting further requests; finally closes the
                    // response even when the handler throws.
                    _ = Task.Run(async () =>
                    {
                        try { await handle(context); }
                        finally { context.Response.Close(); }
                    });
                }
            });
        }

        public Uri Uri { get; }

        /// <summary>Serves each file by its path; any other path answers 404.</summary>
        public static TestServer Files(IDictionary<string, string> files) => new TestServer(async context =>
        {
            // Lookup keys omit the leading slash, so "/a/b.txt" looks up "a/b.txt".
            if (!files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out var text))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentLength64 = bytes.Length;
            await context.Response.OutputStream.WriteAsync(bytes);
        });

        /// <summary>Waits until the condition holds, for ten seconds at the most.</summary>
        public static async Task Until(Func<bool> condition)
        {
            // At most 500 polls of 20 ms, about ten seconds; the assert then reports a timeout as
            // a test failure.
            for (var i = 0; i < 500 && !condition(); i++) await Task.Delay(20);
            Assert.True(condition());
        }

        /// <summary>
        /// Closing makes the pending GetContextAsync fail, which ends the accept loop.
        /// </summary>
        public void Dispose() => listener.Close();
    }
}
