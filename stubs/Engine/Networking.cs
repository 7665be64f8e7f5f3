// Stand-in for UnityEngine.Networking (UnityWebRequest) and WWW: real HTTP through HttpClient,
// awaited by coroutines through their isDone / keepWaiting.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Each request runs on a worker task through one shared HttpClient, which WWW also uses; the
    /// task stores the response body, sets error and the HTTP or network flag when the call fails,
    /// and only then marks the operation done for a waiting coroutine.
    /// </summary>
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request here fails after 10 seconds, unlike UnityWebRequest, which by default has
        /// no timeout.
        /// </summary>
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage message;

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            message = new HttpRequestMessage(new HttpMethod(method), url);
        }

        public static UnityWebRequest Get(string url)
            => new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void Dispose() => message.Dispose();

        public void SetRequestHeader(string name, string value)
        {
            if (!name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) message.Headers.TryAddWithoutValidation(name, value);
            else contentType = value;
        }

        string contentType = "application/octet-stream";

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Task.Run(async () =>
            {
                try
                {
                    var response = await client.SendAsync(message);
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null) downloadHandler.data = body;
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode;
                    }
                }
                catch (Exception ex)
                {
                    isNetworkError = true;
                    error = ex.Message;
                }
                op.isDone = true;
            });
            return op;
        }
    }
}

namespace UnityEngine
{
    /// <summary>A GET request that a coroutine waits on; an image downloaded becomes its texture, a failure its error.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        bool done;
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try { bytes = await Networking.UnityWebRequest.client.GetByteArrayAsync(url); }
                catch (Exception ex)
                {
                    bytes = new byte[0];
                    error = ex.Message;
                }
                done = true;
            });
        }

        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        /// <summary>The downloaded PNG or JPEG, named after the file; null when nothing of the kind came.</summary>
        public Texture2D texture => error == null && Texture2D.IsImage(bytes) ? new Texture2D { name = System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) } : null;
        public override bool keepWaiting => !done;

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");

        public void Dispose() { }
    }
}
