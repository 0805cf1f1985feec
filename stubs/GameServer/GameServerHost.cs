// Stand-in for the game's ranking and save server (the endpoints that the game names under
// game-server.example and ranking-server.example). Serves them over HTTP on 127.0.0.1 and keeps
// everything it is sent in memory; gifts and banned ids come from the operator data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public sealed class GameServerHost : IDisposable
    {
        readonly HttpListener listener;
        readonly Thread thread;
        readonly GameStore store;

        public int Port { get; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        public Action<string> Log;

        GameServerHost(HttpListener listener, int port, GameStore store)
        {
            this.listener = listener;
            this.store = store;
            Port = port;
            thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        /// <summary>Starts serving on 127.0.0.1:port (a free port when port is 0). dataFile may be null.</summary>
        public static GameServerHost Start(int port, string dataFile)
        {
            GameStore store = new GameStore(OperatorData.Load(dataFile));
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                    return new GameServerHost(l, p, store);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    l.Close();
                }
            }
        }

        static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
                listener.Close();
            }
            thread.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                Handle(ctx);
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            Reply reply;
            try
            {
                MemoryStream body = new MemoryStream();
                req.InputStream.CopyTo(body);
                Form form = Form.Parse(req.ContentType, body.ToArray());
                reply = store.Handle(req.Url.AbsolutePath, form);
                Log?.Invoke(req.HttpMethod + " " + req.Url.AbsolutePath + " " + form + " -> " + reply.Status);
            }
            catch (Exception e)
            {
                reply = Reply.Text(e.Message, 400);
                Log?.Invoke(req.HttpMethod + " " + req.Url.AbsolutePath + " -> 400 " + e.Message);
            }
            try
            {
                res.StatusCode = reply.Status;
                res.ContentType = reply.ContentType;
                res.ContentLength64 = reply.Body.Length;
                res.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                res.Close();
            }
            catch (HttpListenerException)
            {
            }
        }
    }

    public sealed class Reply
    {
        public int Status;
        public string ContentType;
        public byte[] Body;

        public static Reply Text(string text, int status = 200)
        {
            return new Reply { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Reply Bytes(byte[] data)
        {
            return new Reply { Status = 200, ContentType = "application/octet-stream", Body = data };
        }
    }

    /// <summary>A request's form: text fields and file fields, from multipart/form-data or url-encoded bodies.</summary>
    public sealed class Form
    {
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly List<(string Name, string FileName, byte[] Data)> Files = new List<(string, string, byte[])>();

        public string Get(string name)
        {
            if (Fields.TryGetValue(name, out string v))
                return v;
            throw new ArgumentException("missing field: " + name);
        }

        public int GetInt(string name)
        {
            return int.Parse(Get(name), System.Globalization.CultureInfo.InvariantCulture);
        }

        public double GetDouble(string name)
        {
            return double.Parse(Get(name), System.Globalization.CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> f in Fields)
                sb.Append(f.Key).Append('=').Append(f.Value).Append(' ');
            foreach ((string Name, string FileName, byte[] Data) f in Files)
                sb.Append(f.Name).Append('=').Append(f.FileName).Append('(').Append(f.Data.Length).Append(" bytes) ");
            return sb.ToString().TrimEnd();
        }

        public static Form Parse(string contentType, byte[] body)
        {
            Form form = new Form();
            if (contentType == null || body.Length == 0)
                return form;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                form.ParseMultipart(Parameter(contentType, "boundary"), body);
            else
                form.ParseUrlEncoded(Encoding.UTF8.GetString(body));
            return form;
        }

        void ParseUrlEncoded(string text)
        {
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                Fields[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
            }
        }

        void ParseMultipart(string boundary, byte[] body)
        {
            if (boundary == null)
                throw new ArgumentException("multipart body without boundary");
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] next = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            ReadOnlySpan<byte> all = body;

            int pos = all.IndexOf(delimiter);
            if (pos < 0)
                return;
            pos += delimiter.Length;
            while (pos + 2 <= all.Length && !(all[pos] == '-' && all[pos + 1] == '-'))
            {
                pos += 2; // CRLF after the delimiter
                int hdrLen = all.Slice(pos).IndexOf(headerEnd);
                if (hdrLen < 0)
                    break;
                string headers = Encoding.UTF8.GetString(all.Slice(pos, hdrLen));
                int start = pos + hdrLen + headerEnd.Length;
                int len = all.Slice(start).IndexOf(next);
                if (len < 0)
                    break;
                byte[] data = all.Slice(start, len).ToArray();

                string name = null, fileName = null;
                foreach (string line in headers.Split("\r\n"))
                {
                    if (line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    {
                        name = Parameter(line, "name");
                        fileName = Parameter(line, "filename");
                    }
                }
                if (name != null)
                {
                    if (fileName != null)
                        Files.Add((name, fileName, data));
                    else
                        Fields[name] = Encoding.UTF8.GetString(data);
                }
                pos = start + len + next.Length;
            }
        }

        // The value of `key=value` or `key="value"` among the header's `;`-separated parameters.
        static string Parameter(string header, string key)
        {
            foreach (string part in header.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                {
                    string v = p.Substring(key.Length + 1);
                    return v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"' ? v.Substring(1, v.Length - 2) : v;
                }
            }
            return null;
        }
    }
}
