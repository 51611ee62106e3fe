// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine), written from the calls in src/.
// Sends the request with HttpClient in the background; SendWebRequest's operation is done when the answer (or the
// failure) is in, which a coroutine waits for by yielding it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public sealed class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request fails after ten seconds; Unity's UnityWebRequest has no timeout unless its
        /// timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url;
        public string method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public string error;
        public long responseCode;
        public bool isNetworkError;
        public bool isHttpError;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        // A form post of the text (the engine's form encoding); callers may replace the upload handler.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST");
            r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData)));
            r.headers["Content-Type"] = "application/x-www-form-urlencoded";
            r.downloadHandler = new DownloadHandlerBuffer();
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            // The request runs on a thread-pool thread, which also writes responseCode, error and
            // the download data as the answer arrives.
            op.task = Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                    if (uploadHandler != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data);
                        if (headers.TryGetValue("Content-Type", out string type)) message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                    }
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (h.Key != "Content-Type") message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    HttpResponseMessage response = await client.SendAsync(message);
                    responseCode = (long)response.StatusCode;
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null) downloadHandler.data = body;
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
            });
            return op;
        }

        /// <summary>
        /// Does nothing; Unity's Dispose releases the request's native resources and, by default,
        /// its upload and download handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get { return task.IsCompleted; }
        }
    }

    public abstract class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public abstract class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
