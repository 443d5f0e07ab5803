/*
 * Error body shape parsed by RequestHandler when a request fails; a nonzero ErrorCode there
 * replaces the transport's message and code.
 */
using System;
using Newtonsoft.Json;

namespace IxroRix.API
{
    [Serializable]
    public class HttpErrorResponse
    {
        [JsonProperty("httpStatusCode")] public long HttpStatusCode;
        [JsonProperty("errorCode")] public long ErrorCode;
        [JsonProperty("errorMessage")] public string ErrorMessage;

        public override string ToString() => $"{nameof(HttpErrorResponse)}: {HttpStatusCode} {ErrorCode}, {nameof(ErrorMessage)}={ErrorMessage}";
    }
}
