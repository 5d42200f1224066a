// Stand-in for Unity's UnityWebRequest family (not Unity's code): each request is handed on to HttpClient.
// It never throws on an HTTP status; responseCode is 0 when no answer came; SendWebRequest returns an
// AsyncOperation that can be yielded from a coroutine or awaited.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        // The texture decoded from the received bytes; null when they are not an image.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var tex = new Texture2D(2, 2);
            return tex.LoadImage(www.downloadHandler?.data) ? tex : null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource abort = new CancellationTokenSource();
        Dictionary<string, string> responseHeaders;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        readonly string url, method;
        bool isDone;

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;

        /// <summary>
        /// Each call appends another pair, so setting the same name twice sends both values,
        /// whereas Unity's SetRequestHeader replaces the earlier value.
        /// </summary>
        public void SetRequestHeader(string name, string value) => requestHeaders.Add(new KeyValuePair<string, string>(name, value));

        public string GetResponseHeader(string name) =>
            responseHeaders != null && responseHeaders.TryGetValue(name, out string v) ? v : null;

        /// <summary>
        /// Nothing stops a second call from starting the request again, whereas Unity throws when a
        /// request that has already been sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            op.work = Task.Run(RunAsync);
            PlayerLoopDriver.Track(op);
            return op;
        }

        async Task RunAsync()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null) message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var h in requestHeaders)
                {
                    if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                    message.Content ??= new ByteArrayContent(Array.Empty<byte>());
                    message.Content.Headers.Remove(h.Key);
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using HttpResponseMessage response = await Client.SendAsync(message, abort.Token).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync(abort.Token).ConfigureAwait(false);
                responseHeaders = response.Headers.Concat(response.Content.Headers)
                    .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)), StringComparer.OrdinalIgnoreCase);
                if (downloadHandler != null) downloadHandler.data = body;
                responseCode = (long)response.StatusCode;
                bool ok = responseCode >= 200 && responseCode < 300;
                result = ok ? Result.Success : Result.ProtocolError;
                error = ok ? null : $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                responseCode = 0;
                result = Result.ConnectionError;
                error = e is OperationCanceledException ? "Request aborted" : (e.InnerException ?? e).Message;
            }
            isDone = true;
        }

        /// <summary>
        /// Only cancels a request that is still in flight; Unity's Dispose also disposes the upload
        /// and download handlers by default.
        /// </summary>
        public void Dispose()
        {
            if (!isDone) abort.Cancel();
        }
    }
}
