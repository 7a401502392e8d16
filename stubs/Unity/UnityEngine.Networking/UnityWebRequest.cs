// Stand-in for Unity's UnityWebRequest with its download and upload handlers and the multipart
// form section interface: real HTTP with HttpClient on a background task (hosts redirected by
// LUDO_HOSTS); the reply is handed over on the game's thread inside a frame, then the operation
// completes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        volatile float progress;

        public string url;
        public string method = "GET";
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public float downloadProgress => isDone ? 1f : progress;

        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>As in Unity, the string is URL-encoded and sent as a form body.</summary>
        public static UnityWebRequest Post(string uri, string postData) =>
            Post(uri, string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData)), "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = Post(uri, formData.data, null);
            foreach (var header in formData.headers) request.SetRequestHeader(header.Key, header.Value);
            return request;
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            var boundary = GenerateBoundary();
            var end = Encoding.UTF8.GetBytes("\r\n--" + Encoding.UTF8.GetString(boundary) + "--");
            return Post(uri, SerializeFormSections(multipartFormSections, boundary).Concat(end).ToArray(),
                "multipart/form-data; boundary=" + Encoding.UTF8.GetString(boundary));
        }

        static UnityWebRequest Post(string uri, byte[] body, string contentType) => new UnityWebRequest(uri)
        {
            method = "POST",
            uploadHandler = new UploadHandlerRaw(body) { contentType = contentType },
            downloadHandler = new DownloadHandlerBuffer()
        };

        public static byte[] GenerateBoundary()
        {
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            return Enumerable.Range(0, 40).Select(_ => (byte)chars[System.Random.Shared.Next(chars.Length)]).ToArray();
        }

        /// <summary>Each section as "\r\n--boundary", its headers and its data; the caller adds "\r\n--boundary--".</summary>
        public static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            var body = new MemoryStream();
            foreach (var section in multipartFormSections)
            {
                var head = "\r\n--" + Encoding.UTF8.GetString(boundary) + "\r\nContent-Disposition: form-data; name=\"" + section.sectionName + "\""
                    + (section.fileName != null ? "; filename=\"" + section.fileName + "\"" : "") + "\r\n"
                    + (section.contentType != null ? "Content-Type: " + section.contentType + "\r\n" : "") + "\r\n";
                body.Write(Encoding.UTF8.GetBytes(head));
                body.Write(section.sectionData ?? new byte[0]);
            }
            return body.ToArray();
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        [Obsolete("Use SendWebRequest")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        /// <summary>Requests sent and not yet answered (tests wait for none).</summary>
        public static int InFlight;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Interlocked.Increment(ref InFlight);
            var (target, verb, upload, handler) = (url, method, uploadHandler, downloadHandler);
            var sentHeaders = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            if (uploadHandler != null && !sentHeaders.ContainsKey("Content-Type"))
                sentHeaders["Content-Type"] = uploadHandler.contentType ?? "application/octet-stream";
            Task.Run(async () =>
            {
                long code = 0;
                string failure = null, reason = null;
                try
                {
                    using var message = new HttpRequestMessage(new HttpMethod(verb), Hosts.Map(target));
                    if (upload != null) message.Content = new ByteArrayContent(upload.data ?? new byte[0]);
                    foreach (var header in sentHeaders)
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    using var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead);
                    code = (long)response.StatusCode;
                    reason = response.ReasonPhrase;
                    var total = response.Content.Headers.ContentLength ?? -1;
                    using var stream = await response.Content.ReadAsStreamAsync();
                    var received = new MemoryStream();
                    var chunk = new byte[81920];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                    {
                        received.Write(chunk, 0, n);
                        if (total > 0) progress = (float)received.Length / total;
                    }
                    handler?.Receive(received.ToArray());
                }
                catch (Exception e)
                {
                    failure = e is HttpRequestException { HttpRequestError: HttpRequestError.NameResolutionError }
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                }
                Interlocked.Decrement(ref InFlight);
                Engine.Post(() =>
                {
                    responseCode = code;
                    if (failure != null) { result = Result.ConnectionError; error = failure; }
                    else if (code >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + code + " " + reason; }
                    else result = Result.Success;
                    isDone = true;
                    operation.Complete();
                });
            });
            return operation;
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        byte[] received;
        /// <summary>Takes the whole body, on the request's background task.</summary>
        internal virtual void Receive(byte[] body) => received = body;
        public byte[] data => received;
        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Writes the body to a file.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Receive(byte[] body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, body);
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }
}
