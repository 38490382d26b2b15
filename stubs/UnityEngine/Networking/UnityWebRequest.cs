// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking) and WWWForm. The HTTP call is handed
// to System.Net.Http.HttpClient when the request is sent; the engine's frame loop picks up the
// finished call, so `yield return request.SendWebRequest()` resumes on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        /// <summary>The form as the body of a POST (application/x-www-form-urlencoded).</summary>
        internal byte[] Encoded => Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
        internal const string ContentType = "application/x-www-form-urlencoded";
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Done when the HTTP call has finished (on the first frame after it did).</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;
    }

    /// <summary>
    /// The data and content type are internal here, whereas Unity's UploadHandler exposes them as
    /// the public data and contentType properties.
    /// </summary>
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];
        internal string m_ContentType;
        /// <summary>
        /// This Dispose does nothing in the stub; in Unity, it cleans up the resources the handler
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data ?? new byte[0]; }
    }

    /// <summary>
    /// This stub exposes only text, whereas Unity's DownloadHandler also has a public data property
    /// that gives the raw received bytes.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        /// <summary>The received body as UTF-8 text.</summary>
        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
        /// <summary>
        /// This Dispose does nothing in the stub; in Unity, it cleans up the resources the handler
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>
    /// Unity's UnityWebRequest also has members such as timeout, isDone and downloadProgress; they
    /// are absent in this stub.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string m_Url;
        readonly string m_Method;
        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        CancellationTokenSource m_Cancel;
        internal Task<Reply> m_Task;
        internal UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var upload = new UploadHandlerRaw(formData?.Encoded) { m_ContentType = WWWForm.ContentType };
            return new UnityWebRequest(uri, "POST") { uploadHandler = upload, downloadHandler = new DownloadHandlerBuffer() };
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Operation = new UnityWebRequestAsyncOperation { m_Request = this };
            m_Cancel = new CancellationTokenSource();
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception e)
            {
                m_Task = Task.FromResult(new Reply { failed = true, error = e is UriFormatException || e is ArgumentException ? "Cannot resolve destination host" : e.Message });
                WebRequests.Track(this);
                return m_Operation;
            }
            m_Task = Run(message, m_Cancel.Token);
            WebRequests.Track(this);
            return m_Operation;
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(m_Method), new Uri(m_Url, UriKind.Absolute));
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.m_Data ?? new byte[0]);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.m_ContentType ?? "application/octet-stream");
            }
            foreach (var h in m_Headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (message.Content == null) continue;
                    message.Content.Headers.Remove("Content-Type");
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                }
                else if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        internal sealed class Reply
        {
            public bool failed;
            public string error;
            public long code;
            public byte[] body;
        }

        static async Task<Reply> Run(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (message)
                using (var response = await s_client.SendAsync(message, token).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    return new Reply { code = (long)response.StatusCode, body = body };
                }
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException se && se.SocketErrorCode == SocketError.HostNotFound)
            {
                return new Reply { failed = true, error = "Cannot resolve destination host" };
            }
            catch (OperationCanceledException)
            {
                return new Reply { failed = true, error = "Request aborted" };
            }
            catch (Exception)
            {
                return new Reply { failed = true, error = "Cannot connect to destination host" };
            }
        }

        /// <summary>Called by the frame loop once the call has finished.</summary>
        internal void Finish(Reply r)
        {
            if (r.failed)
            {
                result = Result.ConnectionError;
                error = r.error;
                responseCode = 0;
            }
            else
            {
                responseCode = r.code;
                if (downloadHandler != null) downloadHandler.m_Data = r.body;
                if (r.code >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + r.code + " " + ReasonPhrase(r.code);
                }
                else result = Result.Success;
            }
            m_Operation.Complete();
        }

        static string ReasonPhrase(long code)
        {
            var name = Enum.IsDefined(typeof(System.Net.HttpStatusCode), (int)code) ? ((System.Net.HttpStatusCode)(int)code).ToString() : "Unknown Error";
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1])) sb.Append(' ');
                sb.Append(name[i]);
            }
            return sb.ToString();
        }

        /// <summary>Aborts a call still running.</summary>
        public void Dispose()
        {
            if (m_Cancel != null && !m_Cancel.IsCancellationRequested && m_Task != null && !m_Task.IsCompleted) m_Cancel.Cancel();
            // The stub leaves the upload and download handlers alone, so their text stays readable
            // after the request is disposed. Unity disposes both handlers together with the
            // request by default, through disposeUploadHandlerOnDispose and
            // disposeDownloadHandlerOnDispose.
            WebRequests.Forget(this);
        }
    }

    /// <summary>The requests on the way; polled once per frame.</summary>
    internal static class WebRequests
    {
        static readonly List<UnityWebRequest> s_pending = new List<UnityWebRequest>();
        static bool s_hooked;

        internal static void Track(UnityWebRequest r)
        {
            if (!s_hooked)
            {
                s_hooked = true;
                Engine.UpdateHooks += Poll;
                Engine.ResetHooks += Reset;
            }
            s_pending.Add(r);
        }

        internal static void Forget(UnityWebRequest r) => s_pending.Remove(r);

        /// <summary>A frame here takes no real time, while in Unity a call runs on during the frame:
        /// each frame gives the calls on the way up to its own length of real time to finish.</summary>
        static void Poll()
        {
            var until = DateTime.UtcNow + TimeSpan.FromSeconds(Time.unscaledDeltaTime);
            foreach (var r in s_pending.ToList())
            {
                var left = until - DateTime.UtcNow;
                if (!r.m_Task.IsCompleted && (left <= TimeSpan.Zero || !r.m_Task.Wait(left))) continue;
                s_pending.Remove(r);
                r.Finish(r.m_Task.Result);
            }
        }

        static void Reset()
        {
            foreach (var r in s_pending.ToList()) r.Dispose();
            s_pending.Clear();
        }
    }
}
