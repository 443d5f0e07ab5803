// Stand-in for Unity's UnityWebRequest: does the real HTTP work through System.Net.Http, and ends the
// request before SendWebRequest returns, so that no frame loop is needed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public Result result { get; private set; }
        public long responseCode { get; private set; }
        internal string error;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            using var message = new HttpRequestMessage(new HttpMethod(method), url);
            message.Content = new ByteArrayContent(uploadHandler?.data ?? Array.Empty<byte>());
            foreach (var h in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }

            try
            {
                using var response = client.Send(message);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                // The error text is set on success too, whereas Unity leaves error null when a
                // request succeeds.
                error = $"HTTP/{response.Version} {responseCode} {response.ReasonPhrase}";
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>
        /// Nothing is freed here, whereas Unity's Dispose releases the native request and its
        /// handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest) => this.webRequest = webRequest;
    }

    public class UploadHandlerRaw
    {
        internal readonly byte[] data;

        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandlerBuffer
    {
        public string text { get; internal set; } = "";
    }
}
