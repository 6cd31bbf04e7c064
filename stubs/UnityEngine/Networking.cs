// Stand-in for the Unity engine: WWW, WWWForm and UnityWebRequest doing real HTTP (one shared HttpClient) and reading file:// and jar:file:// URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        byte[] body;
        string err;
        Dictionary<string, string> respHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            // A local URL is read synchronously here, so isDone is already true when the
            // constructor returns; in Unity the read completes later.
            if (Http.IsLocal(url)) { Finish(Http.ReadLocal(url, out err, out var status), status, null); return; }
            var req = Http.Request(url, postData != null ? HttpMethod.Post : HttpMethod.Get, postData, headers);
            Interlocked.Increment(ref Http.Pending);
            Task.Run(async () =>
            {
                try
                {
                    using var resp = await Http.Client.SendAsync(req);
                    var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var kv in resp.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                    foreach (var kv in resp.Content.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                    respHeaders = h;
                    err = resp.IsSuccessStatusCode ? null : Http.Reason(resp.StatusCode);
                    Finish(await resp.Content.ReadAsByteArrayAsync(), $"HTTP/{resp.Version.Major}.{resp.Version.Minor} {Http.Reason(resp.StatusCode)}", null);
                }
                catch (Exception e) { Finish(null, null, e.InnerException?.Message ?? e.Message); }
                finally { Interlocked.Decrement(ref Http.Pending); }
            });
        }

        void Finish(byte[] data, string status, string error)
        {
            body = data ?? new byte[0];
            if (status != null) respHeaders["STATUS"] = status;
            if (error != null) err = error;
            done = true;
        }

        public string url { get; }
        public bool isDone => done;
        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public byte[] bytes => done ? body : new byte[0];
        public string text => done ? Http.Text(body) : "";
        public Dictionary<string, string> responseHeaders => done ? respHeaders : new Dictionary<string, string>();
        public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// Does nothing in this stub; Unity's Dispose aborts an unfinished download and frees its
        /// data.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }

    static class Http
    {
        internal static readonly HttpClient Client = new HttpClient();
        // Requests sent and not yet answered (EngineLoop.PendingRequests).
        internal static int Pending;

        internal static bool IsLocal(string url) => url.StartsWith("file:") || url.StartsWith("jar:file:");

        // file://<path>, or jar:file://<dir>!/<entry>, which reads <dir>/<entry>.
        internal static byte[] ReadLocal(string url, out string error, out string status)
        {
            string path = url.StartsWith("jar:") ? url.Substring(4) : url;
            path = path.Substring(path.StartsWith("file://") ? 7 : 5);
            int bang = path.IndexOf("!/", StringComparison.Ordinal);
            // The archive is never opened: the entry must exist as a plain file under a directory
            // whose path is the archive's; Unity reads the entry from inside the archive.
            if (bang >= 0) path = Path.Combine(path.Substring(0, bang), path.Substring(bang + 2));
            path = Uri.UnescapeDataString(path);
            if (File.Exists(path)) { error = null; status = "HTTP/1.1 200 OK"; return File.ReadAllBytes(path); }
            error = "Couldn't open file " + path;
            status = null;
            return null;
        }

        internal static HttpRequestMessage Request(string url, HttpMethod method, byte[] body, Dictionary<string, string> headers)
        {
            var req = new HttpRequestMessage(method, url);
            if (body != null) req.Content = new ByteArrayContent(body);
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content == null) continue;
                        req.Content.Headers.Remove(kv.Key);
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                    else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            if (req.Content != null && req.Content.Headers.ContentType == null)
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            return req;
        }

        internal static string Reason(HttpStatusCode code) =>
            (int)code + " " + (new HttpResponseMessage(code).ReasonPhrase ?? code.ToString());

        internal static string Text(byte[] data)
        {
            if (data == null) return "";
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal MemoryStream buffer = new MemoryStream();
        public byte[] data => buffer.ToArray();
        public string text => Http.Text(data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        volatile bool done, started;
        long length = -1, received;
        string err;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => done;
        public bool isNetworkError => done && err != null && responseCode == 0;
        public bool isError => isNetworkError;
        public long responseCode { get; private set; }
        public string error => err;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);
        public float downloadProgress => done ? 1f : length > 0 ? (float)downloadedBytes / length : 0f;

        public AsyncOperation Send()
        {
            var op = new AsyncOperation { done = () => done };
            // A second Send returns another handle to the same request without sending again;
            // Unity throws an InvalidOperationException instead.
            if (started) return op;
            started = true;
            var sink = downloadHandler;
            if (Http.IsLocal(url))
            {
                var data = Http.ReadLocal(url, out err, out _);
                responseCode = data != null ? 200 : 404;
                if (data != null) { sink?.buffer.Write(data, 0, data.Length); received = data.Length; }
                done = true;
                return op;
            }
            var req = Http.Request(url, new HttpMethod(method), null, headers);
            Interlocked.Increment(ref Http.Pending);
            Task.Run(async () =>
            {
                try
                {
                    using var resp = await Http.Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead);
                    responseCode = (int)resp.StatusCode;
                    length = resp.Content.Headers.ContentLength ?? -1;
                    using var s = await resp.Content.ReadAsStreamAsync();
                    var chunk = new byte[81920];
                    for (int n; (n = await s.ReadAsync(chunk, 0, chunk.Length)) > 0;)
                    {
                        sink?.buffer.Write(chunk, 0, n);
                        Interlocked.Add(ref received, n);
                    }
                    if (!resp.IsSuccessStatusCode) err = "HTTP/1.1 " + Http.Reason(resp.StatusCode);
                }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
                done = true;
                Interlocked.Decrement(ref Http.Pending);
            });
            return op;
        }

        /// <summary>
        /// Leaves a running request going in this stub; Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { }
    }
}
