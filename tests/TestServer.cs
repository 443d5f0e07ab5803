/*
 * Finds a free port by binding a TcpListener to port 0 and releasing it, then opens an
 * HttpListener on that port and serves from a thread-pool loop. Tests set StatusCode and Body
 * before a request and read Method, Path, Headers and RequestBody after it. Each request
 * overwrites them.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// The game's backend for the tests: answers every request on 127.0.0.1 at a free port with StatusCode
// and Body, and keeps what the last request sent.
sealed class TestServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();

    public string Url { get; }
    public int StatusCode = 200;
    public string Body = "";
    public string Method, Path, RequestBody;
    public NameValueCollection Headers;

    public TestServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (true)
        {
            // After Dispose closes the listener, this await throws, which ends the loop.
            var context = await listener.GetContextAsync();
            // The fields are filled before the response is closed, so they are set by the time the
            // client's call returns.
            Method = context.Request.HttpMethod;
            Path = context.Request.Url.AbsolutePath;
            Headers = context.Request.Headers;
            RequestBody = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.StatusCode = StatusCode;
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(Body));
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();
}
