// Stand-in for Unity's web requests (WWWForm, WWW, UnityEngine.Networking.UnityWebRequest): real HTTP
// through HttpClient. The code's server hosts (game-server.example, ranking-server.example) are sent to
// GAME_SERVER_URL; with no such setting, or for any other host, a request fails as it would offline.
// A request is answered before the frame goes on (the simulated clock does not wait on the wall clock).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            files.Add(Tuple.Create(fieldName, contents, fileName));
        }

        internal HttpContent ToContent()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (var f in fields) content.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in files) content.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
            return content;
        }
    }

    internal static class WebServer
    {
        /// <summary>
        /// Every request gives up after 30 seconds; UnityWebRequest's own timeout is 0 by default,
        /// which means it waits without limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly string[] hosts = { "game-server.example", "ranking-server.example" };

        /// <summary>The address the request really goes to, or null where it can't go anywhere.</summary>
        internal static string Redirect(string url)
        {
            string rest = url;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) rest = rest.Substring(scheme + 3);
            int slash = rest.IndexOf('/');
            string host = slash < 0 ? rest : rest.Substring(0, slash);
            string path = slash < 0 ? "/" : rest.Substring(slash);
            string target = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (Array.IndexOf(hosts, host.ToLowerInvariant()) < 0 || string.IsNullOrEmpty(target)) return null;
            return target.TrimEnd('/') + path;
        }

        /// <summary>Sends the request and waits for the reply: (status, body, error).</summary>
        internal static Tuple<long, byte[], string> Send(string url, HttpContent body)
        {
            string target = Redirect(url);
            if (target == null) return Tuple.Create(0L, new byte[0], "Cannot resolve destination host");
            try
            {
                HttpResponseMessage reply = body == null ? client.GetAsync(target).Result : client.PostAsync(target, body).Result;
                byte[] bytes = reply.Content.ReadAsByteArrayAsync().Result;
                return Tuple.Create((long)reply.StatusCode, bytes, reply.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)reply.StatusCode + " " + reply.ReasonPhrase);
            }
            catch (Exception ex)
            {
                return Tuple.Create(0L, new byte[0], "Cannot connect to destination host: " + (ex.InnerException ?? ex).Message);
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        Tuple<long, byte[], string> reply;

        public WWW(string url) { reply = WebServer.Send(url, null); }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return reply != null; } }
        public byte[] bytes { get { return reply.Item2; } }
        public string text { get { return Encoding.UTF8.GetString(reply.Item2); } }
        public string error { get { return reply.Item3; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        /// <summary>
        /// Always decodes as UTF-8; Unity's handler uses the charset in the Content-Type header
        /// when there is one.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method;
        HttpContent body;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { url = uri, method = "POST", body = formData.ToContent() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var reply = UnityEngine.WebServer.Send(url, body);
            responseCode = reply.Item1;
            downloadHandler.bytes = reply.Item2;
            error = reply.Item3;
            isNetworkError = responseCode == 0;
            isHttpError = responseCode >= 400;
            isDone = true;
            return new UnityWebRequestAsyncOperation();
        }
        /// <summary>
        /// The body is empty, so the request and its HttpContent are not disposed here; Unity's
        /// Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
