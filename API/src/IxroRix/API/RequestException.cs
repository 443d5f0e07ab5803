/*
 * Exception raised for a failed HTTP request, carrying the URL, method, headers and both bodies;
 * its Message folds these into a multi-line report after the base message.
 */
using System;
using System.Text;

namespace IxroRix.API
{
    public class RequestException : Exception
    {
        public long ErrorCode { get; }
        public string Url { get; }
        public RequestMethod RequestMethod { get; }
        public Header Header { get; }
        public string RequestBody { get; }
        public string ResponseBody { get; }

        public RequestException(string message, long errorCode, string url, RequestMethod requestMethod, Header header = null, string requestBody = null, string responseBody = null, Exception innerException = null)
        : base(message, innerException)
        {
            ErrorCode = errorCode;
            Url = url;
            RequestMethod = requestMethod;
            Header = header;
            RequestBody = requestBody;
            ResponseBody = responseBody;
        }

        /// <summary>
        /// This form leaves the request details null and RequestMethod at its default, GET, so
        /// Message prints them empty.
        /// </summary>
        public RequestException(string message, long errorCode, Exception innerException)
            : base(message, innerException) { ErrorCode = errorCode; }

        public override string Message
        {
            get
            {
                // Rebuilt on every read; the error code is not included, and headers print only
                // where GetHeaderText allows, that is in debug builds or the editor.
                var sb = new StringBuilder();
                sb.AppendLine(base.Message);
                sb.AppendLine("Url=" + Url);
                sb.AppendLine($"{nameof(RequestMethod)}={RequestMethod}");
                sb.AppendLine("Header=" + RequestHandler.GetHeaderText(Header));
                sb.AppendLine("RequestBody=" + RequestBody);
                sb.AppendLine("ResponseBody=" + ResponseBody);
                return sb.ToString();
            }
        }
    }
}
