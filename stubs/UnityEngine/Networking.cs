// Stand-in for UnityEngine.Networking.UnityWebRequest: the request is sent for real over HTTP and
// SendWebRequest returns a finished AsyncOperation, with the results as Unity reports them.
// Not Unity's code.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandlerRaw
    {
        internal readonly byte[] data;
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandlerBuffer
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// A request gives up after five seconds and then counts as a network error; Unity's
        /// UnityWebRequest has no time limit unless its timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url, method;
        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data);
            try
            {
                using (HttpResponseMessage response = client.Send(request))
                {
                    responseCode = (long)response.StatusCode;
                    if (downloadHandler != null) downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
            {
                isNetworkError = true;
                error = e is HttpRequestException ? "Cannot connect to destination host" : "Request timeout";
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose() { }
    }
}
