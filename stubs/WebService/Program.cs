// Stand-in for the Evtenix web service (the product maker's own API, not available here):
// an HttpListener on 127.0.0.1 only, one request at a time, everything kept in memory.
// Command line: --port N (3000) --blob-endpoint URL (Azurite's devstoreaccount1) --data PATH (data.json)
//               --update-version V --update-file PATH (the installer offered by the updates route)
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtenix.StandIn
{
    internal sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body;

        public static Reply Json(JToken json, int status = 200) =>
            new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)) };

        public static Reply Text(string text) =>
            new Reply { ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };

        public static Reply Error(int status, string title, string detail) =>
            Json(new JObject { ["errors"] = new JArray(new JObject { ["status"] = status.ToString(), ["title"] = title, ["detail"] = detail }) }, status);
    }

    internal sealed class RequestError : Exception
    {
        public readonly string Title;
        public RequestError(string title, string detail) : base(detail) { Title = title; }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 3000;
            string blobEndpoint = "http://127.0.0.1:10000/devstoreaccount1";
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            string updateVersion = null, updateFile = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--blob-endpoint": blobEndpoint = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--update-version": updateVersion = args[i + 1]; break;
                    case "--update-file": updateFile = Path.GetFullPath(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            string prefix = $"http://127.0.0.1:{port}/";
            var service = new Service(JObject.Parse(File.ReadAllText(data)), new Blobs(blobEndpoint), prefix, updateVersion, updateFile);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening on " + prefix);
            Console.Out.Flush();

            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                Reply reply;
                try
                {
                    string body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    reply = service.Handle(ctx.Request.HttpMethod, ctx.Request.Url, ctx.Request.Headers["X-Authorization-Token"], body);
                }
                catch (RequestError ex) { reply = Reply.Error(422, ex.Title, ex.Message); }
                catch (JsonException ex) { reply = Reply.Error(422, "Malformed request", ex.Message); }
                catch (Exception ex) { reply = Reply.Error(500, "Internal error", ex.ToString()); }

                Console.WriteLine($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} -> {reply.Status}");
                try
                {
                    var resp = ctx.Response;
                    resp.StatusCode = reply.Status;
                    resp.KeepAlive = false; // one connection a request: no stale pooled connection for the client to trip over
                    if (reply.Status == 422) resp.StatusDescription = "Unprocessable Entity";
                    resp.ContentType = reply.ContentType;
                    resp.ContentLength64 = reply.Body.Length;
                    resp.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                    resp.Close();
                }
                catch (Exception ex) { Console.WriteLine("reply failed: " + ex.Message); }
            }
        }
    }
}
