/*
 * Stand-in for the engine's web requests: WWW and WWWForm, and UnityEngine.Networking's
 * UnityWebRequest with its async operation and download handler. Requests are real HTTP through
 * one shared System.Net.Http.HttpClient, which goes through the standard proxy setting
 * (http_proxy / https_proxy / no_proxy, read at each request); URLs are sent as they are. A request
 * runs in the background and is never waited on: its end is seen only through isDone (a WWW is a
 * CustomYieldInstruction, a sent UnityWebRequest an AsyncOperation completed during a frame).
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields sent urlencoded, as the engine does for text fields.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        /// <summary>The body: application/x-www-form-urlencoded, UTF-8.</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var kv in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        internal HttpContent ToContent()
        {
            var content = new ByteArrayContent(data);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            return content;
        }
    }

    /// <summary>One HTTP exchange run in the background; the fields are written before done is set.</summary>
    internal sealed class HttpExchange
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new EnvironmentProxy(), UseProxy = true })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        public bool isDone => done;
        public byte[] body = new byte[0];
        public long status;
        public string reason;
        public string networkError;

        static int inFlight;
        public static int InFlight => inFlight;

        public HttpExchange(string url, HttpContent content, int timeoutSeconds)
        {
            Interlocked.Increment(ref inFlight);
            if (timeoutSeconds > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            Task.Run(() => Run(url, content));
        }

        async Task Run(string url, HttpContent content)
        {
            bool timedOut = false;
            try
            {
                var request = new HttpRequestMessage(content == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, url) { Content = content };
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                {
                    status = (long)response.StatusCode;
                    reason = response.ReasonPhrase;
                    body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                timedOut = true;
            }
            catch (Exception e)
            {
                networkError = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
            }
            if (timedOut)
                networkError = aborted ? "Request aborted" : "Request timeout";
            if (networkError != null) { body = new byte[0]; status = 0; }
            done = true;
            Interlocked.Decrement(ref inFlight);
        }

        volatile bool aborted;
        public void Abort()
        {
            if (done) return;
            aborted = true;
            cancel.Cancel();
        }

        public string Text()
        {
            string s = Encoding.UTF8.GetString(body);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        public string HttpError() => status >= 400 ? "HTTP/1.1 " + status + " " + reason : null;
    }

    /// <summary>Proxy from the environment (http_proxy, https_proxy, no_proxy), read at each request.</summary>
    internal sealed class EnvironmentProxy : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        static string Env(string name) => Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant());

        static Uri ProxyFor(Uri destination)
        {
            string p = destination.Scheme == "https" ? Env("https_proxy") : Env("http_proxy");
            if (string.IsNullOrWhiteSpace(p)) p = Env("all_proxy");
            if (string.IsNullOrWhiteSpace(p)) return null;
            if (!p.Contains("://")) p = "http://" + p;
            return Uri.TryCreate(p.Trim(), UriKind.Absolute, out Uri u) ? u : null;
        }

        public Uri GetProxy(Uri destination) => ProxyFor(destination) ?? destination;

        public bool IsBypassed(Uri host)
        {
            if (ProxyFor(host) == null) return true;
            string np = Env("no_proxy");
            if (string.IsNullOrWhiteSpace(np)) return false;
            foreach (string raw in np.Split(','))
            {
                string entry = raw.Trim();
                if (entry == "*") return true;
                entry = entry.TrimStart('*');
                if (entry.Length == 0) continue;
                entry = entry.TrimStart('.');
                if (host.Host.Equals(entry, StringComparison.OrdinalIgnoreCase)) return true;
                if (host.Host.EndsWith("." + entry, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }
    }

    /// <summary>A GET (new WWW(url)) or an urlencoded POST (new WWW(url, form)); a coroutine yielding it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpExchange exchange;

        public WWW(string url) { this.url = url; exchange = new HttpExchange(url, null, 0); }
        public WWW(string url, WWWForm form) { this.url = url; exchange = new HttpExchange(url, form.ToContent(), 0); }

        public string url { get; }
        public bool isDone => exchange.isDone;
        public override bool keepWaiting => !exchange.isDone;
        public float progress => isDone ? 1f : 0f;

        /// <summary>The body as text; "" until done and on a network error.</summary>
        public string text => isDone ? exchange.Text() : "";
        public byte[] bytes => isDone ? exchange.body : new byte[0];
        /// <summary>Null on success; the network error, or the status line of an HTTP error.</summary>
        public string error => !isDone ? null : exchange.networkError ?? exchange.HttpError();

        public void Dispose() => exchange.Abort();
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The received body.</summary>
    public class DownloadHandler
    {
        internal HttpExchange exchange;
        public byte[] data => exchange != null && exchange.isDone ? exchange.body : null;
        public string text => exchange != null && exchange.isDone ? exchange.Text() : "";
    }

    /// <summary>What SendWebRequest returns; a coroutine yielding it waits until isDone.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();
        static bool hooked;

        readonly string uri;
        readonly WWWForm form;
        HttpExchange exchange;
        UnityWebRequestAsyncOperation operation;

        UnityWebRequest(string uri, WWWForm form)
        {
            this.uri = uri;
            this.form = form;
            downloadHandler = new DownloadHandler();
        }

        /// <summary>For hosts that step frames faster than real time: waits until no request is in flight.</summary>
        public static void WaitForRequests(TimeSpan limit)
        {
            DateTime end = DateTime.UtcNow + limit;
            while (HttpExchange.InFlight > 0 && DateTime.UtcNow < end) Thread.Sleep(1);
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, null);
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, formData ?? new WWWForm());

        /// <summary>Seconds before the request is abandoned as a network error; 0 waits without limit.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone => operation != null && operation.isDone;
        public bool isNetworkError => isDone && exchange.networkError != null;
        public bool isHttpError => isDone && exchange.networkError == null && exchange.status >= 400;
        public long responseCode => isDone ? exchange.status : 0;
        public string error => !isDone ? null : exchange.networkError ?? exchange.HttpError();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be changed");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            exchange = new HttpExchange(uri, form?.ToContent(), timeout);
            if (downloadHandler != null) downloadHandler.exchange = exchange;
            lock (pending) pending.Add(this);
            if (!hooked)
            {
                hooked = true;
                Engine.frameHooks.Add(CompleteFinished);
            }
            return operation;
        }

        // Run each frame: a request whose exchange has ended completes its operation on the game's thread.
        static void CompleteFinished()
        {
            UnityWebRequest[] now;
            lock (pending) now = pending.ToArray();
            foreach (UnityWebRequest r in now)
            {
                if (!r.exchange.isDone) continue;
                lock (pending) pending.Remove(r);
                r.operation.Complete();
            }
        }

        public void Dispose()
        {
            exchange?.Abort();
        }
    }
}
