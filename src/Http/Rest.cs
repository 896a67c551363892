using System.Net;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

//For internal use only
#pragma warning disable 1591

namespace Zalvevex.Http
{
    /// <summary>
    /// The callback object for a POST operation.
    /// </summary>
    public struct Result
    {
        /// <summary>
        /// True if the POST operation succeeded, otherwise false.
        /// </summary>
        public bool result { get; set; }
    }
    /// <summary>
    /// Request state object passed to asyncronous GET requests.
    /// </summary>
    /// <description>To prevent runtime garbage collection, RequestState objects should be pooled when created for performance-critical applications.</description>
    public class RequestState
    {
        public Stream ResponseStream;
        public StringBuilder RequestData;
        public byte[] BufferRead;
        public string errorMessage;
        public WebRequest Request;
        public bool Finished;
        public string PostParams;
        public WebHeaderCollection ResponseHeaders;
        /// <summary>
        /// Create a new RequestState object.
        /// </summary>
        public RequestState()
        {
            // Fixed 1 KB read buffer; a reset zeroes it but keeps the same array.
            BufferRead = new byte[RequestRunner.BUFFER_SIZE];
            RequestData = new StringBuilder(String.Empty);
            ResponseStream = null;
            errorMessage = null;
        }

        /// <summary>
        /// Reset method for pooling: clears every field back to its constructed state but reuses
        /// the BufferRead array and the RequestData builder instead of reallocating them.
        /// </summary>
        public static void RequestStateReset(RequestState rs)
        {
            rs.RequestData.Length = 0;
            // Shrinks the builder so a pooled state does not keep a large response buffer. Length
            // is zeroed first because Capacity cannot be set below Length.
            rs.RequestData.Capacity = 16;
            Array.Clear(rs.BufferRead, 0, rs.BufferRead.Length);
            rs.ResponseStream = null;
            rs.errorMessage = null;
            rs.Request = null;
            rs.Finished = false;
            rs.PostParams = null;
            rs.ResponseHeaders = null;
        }

        /// <summary>
        /// Set a web request in this state object.
        /// </summary>
        /// <param name="req"></param>
        public void SetWebRequest(WebRequest req)
        {
            Request = req;
        }
    }

    /// <summary>
    /// Common HTTP headers
    /// </summary>
    public static class RestHeaders
    {
        /// <summary>
        /// HTTP Method Override
        /// </summary>
        /// <remarks>
        /// <para>
        /// Some proxy servers will block HTTP methods such as Merge and Propfind.  Enterprise environments are particularly challenged in this regard.  For the safety of our apps (and clients) these methodologies may need to be transmitted in a standard encapsulated format.  With that being said, here’s a simple way to sneak those WebDAV requests through a firewall.  First, we can wrap WebDAV requests in a POST method marked with an custom X-HTTP-Method-Override header.  Web proxies will see this as a normal POST and no WebDAV semantics will be harmed.  From here you should be able to unwrap the transaction at the destination server using an HTTP handler.
        ///</para>
        /// </remarks>
        public const string MethodOverride = "X-HTTP-Method-Override";

        /// <summary>
        /// HTTP Content Type
        /// </summary>
        public const string ContentType = "Content-Type";

        /// <summary>
        /// WWWForm header dictionary with X-HTTP-Method-Override set to a given method
        /// </summary>
        /// <param name="method">The RestMethod to set</param>
        /// <returns>Dictionary containing header information</returns>
        public static Dictionary<string, string> WithMethodOverriden(RestMethods method)
        {
            // Starts from WWWForm's default headers, so the result carries those along with the
            // override.
            Dictionary<string, string> headers = new UnityEngine.WWWForm().headers;
            // The enum member name becomes the header value, so renaming a RestMethods member
            // changes what the server receives.
            headers[MethodOverride] = method.ToString();

            return headers;
        }
    }
}
