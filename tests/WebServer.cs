/*
 * Finds a free loopback port by starting a TcpListener on port 0 and reading the port it was
 * given, then listens there with HttpListener and sets FR_WEB_SERVER to that address. A background
 * task answers each request from files by the last segment of its path, with one content type for
 * every answer. Dispose clears the variable and stops the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// A small HTTP server on 127.0.0.1 that answers by file name, for the web check; FR_WEB_SERVER points
/// the game's requests at it while it runs.
/// </summary>
public sealed class WebServer : IDisposable
{
    readonly HttpListener _listener = new HttpListener();

    public WebServer(Dictionary<string, string> files, string contentType = "text/plain")
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        _listener.Prefixes.Add(url);
        _listener.Start();
        Environment.SetEnvironmentVariable("FR_WEB_SERVER", url);
        Task.Run(() =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                string body;
                var found = files.TryGetValue(Path.GetFileName(context.Request.Url.AbsolutePath), out body);
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.ContentType = contentType;
                // A name not in files gets 404 with the text not found.
                var bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("FR_WEB_SERVER", null);
        _listener.Stop();
    }
}
