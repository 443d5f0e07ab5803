/*
 * Sends JSON HTTP requests with UnityWebRequest and parses replies with Newtonsoft.Json. Request
 * builds through CreateRequest, awaits the send and on success deserializes into the caller's
 * type; a failed send becomes a logged, thrown RequestException. Retry repeats any such call on
 * failure, and the static flags below switch logging of requests, responses and headers.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace IxroRix.API
{
    public class RequestHandler
    {
        /// <summary>
        /// The editor follows logAllInEditor and other builds log everything; as logAllInEditor is
        /// true, every request and response is logged in every build.
        /// </summary>
        static readonly bool logAll = Application.isEditor ? logAllInEditor : true;
        const bool logAllInEditor = true;
        /// <summary>
        /// Read on each access; headers are printed only in debug builds or the editor.
        /// </summary>
        static bool shouldPrintHeader => Debug.isDebugBuild || Application.isEditor;

        /// <summary>
        /// Makes up to maxRetryCount + 1 attempts: the filter catches only while retries remain, so
        /// the last failure propagates; with 2 the third failure escapes, with 0 there is one
        /// attempt.
        /// </summary>
        public static async UniTask<T> Retry<T>(uint maxRetryCount, Func<UniTask<T>> request)
        {
            var retryCount = 0;

            while (true)
            {
                try { return await request(); }
                catch when (retryCount < maxRetryCount)
                {
                    retryCount++;
                    Debug.Log($"Retry {retryCount} of {maxRetryCount}.");
                }
            }
        }
        
        public static async UniTask<T> Request<T>(string url, RequestMethod requestMethod, Header header = null, string body = null)
        {
            if (logAll) LogRequest(url, requestMethod, header, body);

            using var request = CreateRequest(url, requestMethod, header, body);

            try
            {
                await request.SendWebRequest();
            }
            catch (UnityWebRequestException ex)
            {
                // UniTask throws this when the send fails; an error body that parses with a
                // nonzero ErrorCode overrides the message and code, otherwise the transport values
                // stay.
                var message = ex.Message;
                var errorCode = ex.ResponseCode;
                try
                {
                    var response = JsonConvert.DeserializeObject<HttpErrorResponse>(request.downloadHandler.text);
                    if (response != null && response.ErrorCode != 0)
                    {
                        message = response.ErrorMessage;
                        errorCode = response.ErrorCode;
                    }
                }
                catch (Exception e) { Debug.LogException(e); }

                var rex = new RequestException(message, errorCode, url, requestMethod, header, body, request.downloadHandler.text, ex);
                Debug.LogException(rex);
                throw rex;
            }

            // A body that is not valid JSON for T throws here, before the response is logged.
            var res = JsonConvert.DeserializeObject<T>(request.downloadHandler.text);
            if (logAll) LogResponse(request, url, requestMethod, header, body);
            return res;
        }

        static UnityWebRequest CreateRequest(string url, RequestMethod requestMethod, Header headers, string body = null)
        {
            try
            {
                // The verb is the enum member's name, so RequestMethod names must match HTTP
                // methods.
                var request = new UnityWebRequest(url, requestMethod.ToString());
                if (body is not null)
                {
                    var bytes = Encoding.UTF8.GetBytes(body);
                    request.uploadHandler = new UploadHandlerRaw(bytes);
                }
                request.downloadHandler = new DownloadHandlerBuffer();

                // Content-Type is set first, then the caller's headers are applied on top.
                request.SetRequestHeader("Content-Type", "application/json");
                // A null header set becomes an empty Header, so SetHeaders adds nothing.
                if (headers == null) headers = new Header();
                headers.SetHeaders(request);
                return request;
            }
            catch (Exception e)
            {
                // Any failure while building is logged and null is returned instead of thrown.
                Debug.LogException(e);
                return null;
            }
        }

        static void LogRequest(string url, RequestMethod requestMethod, Header header = null, string body = null)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Request: url=" + url);
            sb.AppendLine($"method={requestMethod}");
            sb.AppendLine("header=" + GetHeaderText(header));
            sb.AppendLine("body=" + body);
            Debug.Log(sb.ToString());
        }

        static void LogResponse(UnityWebRequest request, string url, RequestMethod requestMethod, Header header = null, string body = null)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Response: url=" + url);
            sb.AppendLine($"{nameof(request.result)}={request.result}");
            sb.AppendLine($"method={requestMethod}");
            sb.AppendLine("header=" + GetHeaderText(header));
            // Here body is the request body; the response text is logged separately below.
            sb.AppendLine("body=" + body);
            sb.AppendLine($"{nameof(request.responseCode)}={request.responseCode}");
            sb.AppendLine("responseText=" + request.downloadHandler.text);
            Debug.Log(sb.ToString());
        }

        public static string GetHeaderText(Header header)
        {
            // Headers render as [key:value] pairs, so A=1 and B=2 give [A:1][B:2]; outside debug
            // builds and the editor, or with no headers, the result is empty.
            if (!shouldPrintHeader || header is null || header.Count is 0) return string.Empty;

            var sb = new StringBuilder();
            foreach (var h in header)
                sb.Append($"[{h.Key}:{h.Value}]");
            return sb.ToString();
        }
    }
}
