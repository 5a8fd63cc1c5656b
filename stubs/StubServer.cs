// Stand-in for the game's servers, on loopback: one HTTP server that takes the requests WWW sends
// there (http://ADDRESS/HOST/PATH) and answers each by host and path. The language server and the
// download site are the files under stubs/servers/HOST/PATH; the stats server (stats.example) prints
// every request it gets and answers OK; everything else, the coin server's check and charge among
// them, is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public sealed class StubServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string files;

        /// <summary>Every line the servers printed: the stats server's requests and every refusal.</summary>
        public readonly List<string> Printed = new List<string>();

        /// <summary>Serves the files under the given folder at address (host:port), and points WWW at it.</summary>
        public StubServer(string address, string files)
        {
            this.files = files;
            listener.Prefixes.Add("http://" + address + "/");
            listener.Start();
            listener.BeginGetContext(Answer, null);
            Environment.SetEnvironmentVariable("STUB_SERVERS", address);
        }

        void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(result); }
            catch (Exception) { return; }
            listener.BeginGetContext(Answer, null);
            var request = context.Request.RawUrl.TrimStart('/');
            var host = request.Split('/')[0];
            var file = Path.Combine(files, request.Split('?')[0]);
            byte[] body;
            if (host == "stats.example")
            {
                Print("stats server: " + WebUtility.UrlDecode(request.Substring(host.Length)));
                body = Encoding.UTF8.GetBytes("OK");
            }
            else if (context.Request.HttpMethod == "GET" && File.Exists(file))
                body = File.ReadAllBytes(file);
            else
            {
                context.Response.StatusCode = 403;
                Print("stand-in server: refused " + context.Request.HttpMethod + " " + request);
                body = Encoding.UTF8.GetBytes("refused");
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        void Print(string line)
        {
            lock (Printed) Printed.Add(line);
            Console.WriteLine(line);
        }
    }
}
