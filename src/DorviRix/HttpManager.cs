/*
 * Sends HTTP GET and POST requests from Unity coroutines and decodes JSON replies that carry an
 * integer err code and a data payload. Callers either build an HttpRequest, usually through
 * MakePostRequest, add form fields, run Send as a coroutine and then read status, result and
 * errorCode, or call the static Get and Post, which start a coroutine on the shared instance and
 * report through ok and fail callbacks via HandleCallBack. Both paths treat err 0 as success and
 * re-read any other reply as HttpErrorMessage to get a string message. Network, HTTP and JSON
 * failures map to code -1.
 */
namespace DorviRix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Networking;

    public class HttpQueryString
    {
        private string baseUrl;
        /// <summary>
        /// Keys must be unique: AddField uses Dictionary.Add, so repeating a key or passing a null
        /// key throws.
        /// </summary>
        private Dictionary<string, string> args = new Dictionary<string, string>();

        public HttpQueryString(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        public void AddField(string key, string value)
        {
            args.Add(key, value);
        }

        /// <summary>
        /// With no fields the base URL comes back unchanged. Otherwise each pair is percent-escaped
        /// and joined, so base "x/y" with fields a="1 2" and b=null yields "x/y?a=1%202&amp;b=".
        /// </summary>
        public override string ToString()
        {
            string qs = string.Empty;

            if (args != null && args.Count > 0)
            {
                qs = "?";

                foreach (var kv in args)
                {
                    qs += Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? string.Empty) + "&";
                }

                // Each pair was written with a trailing '&', and trimming removes only the last
                // one, e.g. "?a=1&b=2&" becomes "?a=1&b=2".
                qs = qs.TrimEnd(new char[] { '&' });
            }

            return baseUrl + qs;
        }
    }

    /// <summary>
    /// Envelope read by JsonUtility: the JSON keys "err" and "data" fill these fields. A reply
    /// without "err" leaves it at 0, which both parsers take as success.
    /// </summary>
    [Serializable]
    public class HttpMessage<T>
    {
        public int err;
        public T data;
    }

    /// <summary>
    /// Second view of the same reply, used only when err is non-zero, so that data is read as a
    /// message string.
    /// </summary>
    [Serializable]
    public class HttpErrorMessage : HttpMessage<string>
    {

    }

    /// <summary>
    /// One-shot request whose status moves from Ready to Requesting when Send starts, and to
    /// Completed once the reply has been handled, whether or not it succeeded.
    /// </summary>
    public class HttpRequest<TResult>
    {
        public readonly string uri;
        public readonly HttpMethod method;

        /// <summary>
        /// 超时时间，单位秒
        /// </summary>
        public int timeout;
        /// <summary>
        /// Callers add fields through formData before Send; only the POST branch sends them.
        /// </summary>
        WWWForm _formData = new WWWForm();
        HttpStatus _status;
        TResult _result;
        int _errorCode;
        string _errorInfo = string.Empty;

        public HttpRequest(string uri, HttpMethod method = HttpMethod.Post)
        {
            this.uri = uri;
            this.method = method;
            this._status = HttpStatus.Ready;
        }

        public HttpStatus status
        {
            get { return _status; }
        }

        public TResult result
        {
            get { return _result; }
        }

        public WWWForm formData { get { return _formData; } }

        public int errorCode { get { return _errorCode; } }

        /// <summary>
        /// Completed is also set on failures, so success needs errorCode 0 as well; until Send
        /// finishes this is false.
        /// </summary>
        public bool isSuccess { get { return this._status == HttpStatus.Completed && this._errorCode == 0; } }

        public string errorInfo { get { return _errorInfo; } }

        /// <summary>
        /// Must be run with StartCoroutine or yielded from another coroutine; the result fields
        /// only mean something once status is Completed.
        /// </summary>
        public IEnumerator Send()
        {
            this._status = HttpStatus.Requesting;
            Debug.Log("request:" + uri);
            UnityWebRequest www;

            if (this.method == HttpMethod.Get)
            {
                 www = UnityWebRequest.Get(uri);
            }
            else
            {
                www = UnityWebRequest.Post(uri, formData);
            }

            // Zero or negative keeps the UnityWebRequest default; a positive value is in seconds.
            if (timeout > 0)
            {
                www.timeout = timeout;
            }

            yield return www.SendWebRequest();

            _status = HttpStatus.Completed;

            // Transport and HTTP status failures skip JSON parsing and record code -1 with Unity's
            // error text.
            if (www.isNetworkError || www.isHttpError)
            {
                this._errorCode = -1;
                this._errorInfo = www.error;
            }
            else
            {
                string rawData = www.downloadHandler.text;
                Debug.Log("rawData:" + rawData);
                var isError = true;

                try
                {
                    var resp = JsonUtility.FromJson<HttpMessage<TResult>>(rawData);

                    if (resp.err == 0)
                    {
                        this._errorCode = 0;
                        this._result = resp.data;
                        isError = false;
                    }

                    if (isError)
                    {
                        var errResp = JsonUtility.FromJson<HttpErrorMessage>(rawData);
                        this._errorCode = errResp.err;
                        this._errorInfo = errResp.data;
                    }
                }
                catch (Exception)
                {
                    this._errorCode = -1;
                    this._errorInfo = "parse json fail:" + rawData;
                }
            }

            www.Dispose();
        }
    }

    public class HttpManager : SingletonBase<HttpManager>
    {
        /// <summary>
        /// Reports (0, body) on success or (-1, error text plus the URI) on failure, leaving
        /// HandleCallBack to decide whether the body itself means success.
        /// </summary>
        IEnumerator _PostText(string uri, WWWForm formData, System.Action<int, string> callback, int timeout = 0)
        {
            var www = UnityWebRequest.Post(uri, formData);

            if (timeout > 0)
            {
                www.timeout = timeout;
            }

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {                  
                callback(-1, www.error + "  uri ===>" + uri);
            }
            else
            {
                callback(0, www.downloadHandler.text);
            }

            www.Dispose();
        }

        IEnumerator _GetText(string uri, System.Action<int, string> callback)
        {
            var www = UnityWebRequest.Get(uri);

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                callback(-1, www.error);
            }
            else
            {
                callback(0, www.downloadHandler.text);
            }

            www.Dispose();
        }

        /// <summary>
        /// Three outcomes. A transport failure passes errCode and text to fail; err 0 in the body
        /// passes data to callback; any other err or unparseable JSON goes to fail. A null fail
        /// makes failures silent.
        /// </summary>
        static void HandleCallBack<T>(int errCode, string data, System.Action<T> callback, System.Action<int, string> fail)
        {
            if (errCode == 0)
            {
                Debug.Log("result:" + data);

                try
                {
                    var message = JsonUtility.FromJson<HttpMessage<T>>(data);

                    if (message.err == 0)
                    {
                        callback(message.data);
                    }
                    else
                    {
                        var errMessage = JsonUtility.FromJson<HttpErrorMessage>(data);

                        if (fail != null)
                        {
                            fail(errMessage.err, errMessage.data);
                        }
                    }
                }
                catch (Exception)
                {
                    if (fail != null)
                    {
                        fail(-1, "parse json fail:" + data);
                    }
                }
            }
            else
            {
                if (fail != null)
                {
                    fail(errCode, data);
                }
            }
        }

        public static void Get<T>(string url, System.Action<T> ok, System.Action<int, string> fail = null)
        {
            Debug.Log("GET:" + url);
            instance.StartCoroutine(
               instance._GetText(url, (err, data) => {
                    HandleCallBack<T>(err, data, ok, fail);
                }));
        }

        public static void Post<T>(string url, WWWForm formData, System.Action<T> ok, System.Action<int, string> fail = null)
        {
            Debug.Log("POST:" + url);

            instance.StartCoroutine(
                instance._PostText(url, formData, (err, data) => {
                    HandleCallBack<T>(err, data, ok, fail);
                }));
        }

        /// <summary>
        /// A call with four arguments binds to the overload above, because this one would need its
        /// optional timeout filled in. Passing a timeout selects this one, which applies it in
        /// seconds.
        /// </summary>
        public static void Post<T>(string url, WWWForm formData, System.Action<T> ok, System.Action<int, string> fail = null, int timeout = 10)
        {
            Debug.Log("POST:" + url);

            instance.StartCoroutine(
                instance._PostText(url, formData, (err, data) => {
                    HandleCallBack<T>(err, data, ok, fail);
                }, timeout));
        }

        /// <summary>
        /// Copies every public field of args into the form as Name=value.ToString(). Anonymous
        /// types expose properties rather than public fields, so they add nothing, and a field
        /// holding null throws when ToString is called.
        /// </summary>
        public static HttpRequest<TResult> MakePostRequest<TResult>(string uri, object args = null)
        {
            HttpRequest<TResult> request = new HttpRequest<TResult>(uri, HttpMethod.Post);

            if (args != null)
            {
                Type type = args.GetType();
                var fields = type.GetFields();

                for (int i = 0; i < fields.Length; i++)
                {
                    request.formData.AddField(fields[i].Name, fields[i].GetValue(args).ToString());
                }
            }

            return request;
        }
    }
}
