/*
 * Base for response bodies that can carry an embedded error object.
 */
using System;
using Newtonsoft.Json;

namespace IxroRix.API
{
    [Serializable]
    public class HttpResponseBase
    {
        [JsonProperty("errorResponse")] public HttpErrorResponse ErrorResponse;
    }
}
