// Stand-in for Unity's web requests (UnityEngine.Networking, WWW, WWWForm): real HTTP through HttpClient. A request
// is sent and answered inside SendWebRequest (or WWW's constructor); a coroutine that yields it goes on at the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    static class Http
    {
        static readonly HttpClient client = new HttpClient();

        // answers the HTTP status, 0 where no connection was made
        internal static int Send(string method, string url, byte[] body, Dictionary<string, string> headers, out byte[] data, out string error)
        {
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null) request.Content = new ByteArrayContent(body);
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Key == "Content-Type") request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                else request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            try
            {
                using (HttpResponseMessage response = client.Send(request))
                {
                    data = response.Content.ReadAsByteArrayAsync().Result;
                    int status = (int)response.StatusCode;
                    error = status >= 400 ? "HTTP/1.1 " + status + " " + response.ReasonPhrase : null;
                    return status;
                }
            }
            catch (HttpRequestException)
            {
                data = new byte[0];
                error = "Cannot connect to destination host";
                return 0;
            }
        }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value)); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    public class WWW : IDisposable
    {
        readonly byte[] data;
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Http.Send(postData == null ? "GET" : "POST", url, postData, headers, out data, out string message);
            error = message;
            isDone = true;
        }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly string url, method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] body;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url) : this(url, "GET") { }
        UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url) { downloadHandler = new DownloadHandler() }; }

        public static UnityWebRequest Post(string url, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> field in formFields) form.AddField(field.Key, field.Value);
            return Post(url, form);
        }

        public static UnityWebRequest Post(string url, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(url, "POST") { downloadHandler = new DownloadHandler(), body = formData.data };
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return request;
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            int status = Http.Send(method, url, body, headers, out byte[] data, out string message);
            error = message;
            responseCode = status;
            result = status == 0 ? Result.ConnectionError : status >= 400 ? Result.ProtocolError : Result.Success;
            if (downloadHandler != null) downloadHandler.data = data;
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        /// <summary>
        /// Dispose is empty here, whereas Unity's releases the resources the request holds.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The readable flag is ignored here; in Unity it decides whether the downloaded texture's
        /// pixels can be read from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { return new Texture2D(data); } }
    }
}
