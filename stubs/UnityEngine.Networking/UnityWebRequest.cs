// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, upload/download handlers): real HTTP through one
// shared HttpClient. A request sent in a frame completes at the end of that frame (the frame waits for the answer),
// so the game sees it in the next frame whatever the pace of the host's fixed-step clock.
// UnityWebRequest.ServerOverride (the host sets it from --server or DRUMS_SERVER) sends every request to that server instead, with the original
// host in the X-Original-Host header and the original path and query kept. While the device has no network
// (Application.internetReachability NotReachable), every request fails as a network error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string OriginalHostHeader = "X-Original-Host";

        // Longest a request may go unanswered when it sets no timeout of its own.
        private const int DefaultTimeoutSeconds = 30;

        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            ConnectTimeout = TimeSpan.FromSeconds(3),
            UseCookies = false
        })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private static readonly List<UnityWebRequest> InFlight = new List<UnityWebRequest>();

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation _operation;
        private Task<(long Code, byte[] Data, string Error, bool NetworkError)> _task;
        private bool _done;
        private bool _aborted;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        // Base URL of the local game server that takes every request; null sends requests as written.
        public static string ServerOverride { get; set; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isDone => _done;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                return _operation;
            }
            _operation = new UnityWebRequestAsyncOperation();
            int seconds = timeout > 0 ? timeout : DefaultTimeoutSeconds;
            _cancel.CancelAfter(TimeSpan.FromSeconds(seconds));
            // A device without network (Application.internetReachability NotReachable) reaches no server.
            _task = Application.internetReachability == NetworkReachability.NotReachable
                ? Task.FromResult((0L, (byte[])null, "Cannot resolve destination host", true))
                : Send(BuildMessage(), _cancel.Token);
            InFlight.Add(this);
            EngineLoop.FrameEnded -= CompleteInFlight;
            EngineLoop.FrameEnded += CompleteInFlight;
            return _operation;
        }

        // Aborts a request still in flight; what was received stays readable.
        public void Dispose()
        {
            _aborted = !_done;
            _cancel.Cancel();
        }

        private HttpRequestMessage BuildMessage()
        {
            var target = new Uri(url);
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            if (!string.IsNullOrEmpty(ServerOverride))
            {
                message.RequestUri = new Uri(ServerOverride.TrimEnd('/') + target.PathAndQuery);
                message.Headers.TryAddWithoutValidation(OriginalHostHeader, target.Host);
            }
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
            }
            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private static async Task<(long, byte[], string, bool)> Send(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage response = await Client.SendAsync(message, token).ConfigureAwait(false))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    string httpError = code >= 400 ? $"HTTP/1.1 {code} {response.ReasonPhrase}" : null;
                    return (code, data, httpError, false);
                }
            }
            catch (OperationCanceledException)
            {
                return (0, null, "Request timeout", true);
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException socket)
            {
                bool unresolved = socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.TryAgain
                    || socket.SocketErrorCode == SocketError.NoData;
                return (0, null, unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host", true);
            }
            catch (Exception e)
            {
                return (0, null, "Cannot connect to destination host: " + e.Message, true);
            }
        }

        // End of a frame: waits for the answers to the requests sent so far and completes them on the main thread.
        private static void CompleteInFlight()
        {
            foreach (UnityWebRequest request in InFlight.ToArray())
            {
                InFlight.Remove(request);
                (long code, byte[] data, string message, bool networkError) = request._task.GetAwaiter().GetResult();
                request.responseCode = code;
                request.error = request._aborted && networkError ? "Request aborted" : message;
                request.isNetworkError = networkError;
                request.downloadHandler?.Receive(data);
                request._done = true;
                request._operation.Complete();
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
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
        private byte[] _data;

        public byte[] data => _data;
        public string text => _data == null ? "" : Encoding.UTF8.GetString(_data);

        internal void Receive(byte[] received)
        {
            _data = received ?? new byte[0];
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
