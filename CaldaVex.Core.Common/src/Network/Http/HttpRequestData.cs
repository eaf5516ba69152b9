using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// What every HTTP request names: its method, address, headers and the content type of its body.
    /// </summary>
    public abstract class HttpRequestData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpRequestData"/> class.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="uri">The address.</param>
        /// <param name="headers">The headers sent with the request.</param>
        /// <param name="contentType">The content type of the body; null for no body.</param>
        protected HttpRequestData(HttpMethod method, Uri uri, Dictionary<string, string> headers, MediaTypeHeaderValue contentType)
        {
            AssertionHelper.NotNull(method, nameof(method));
            AssertionHelper.NotNull(uri, nameof(uri));
            AssertionHelper.NotNull(headers, nameof(headers));

            Method = method;
            Uri = uri;
            Headers = headers;
            ContentType = contentType;
        }

        /// <summary>
        /// Gets the method.
        /// </summary>
        public HttpMethod Method { get; }

        /// <summary>
        /// Gets the address.
        /// </summary>
        public Uri Uri { get; }

        /// <summary>
        /// Gets the headers sent with the request.
        /// </summary>
        public IReadOnlyDictionary<string, string> Headers { get; }

        /// <summary>
        /// Gets the content type of the body; null for no body.
        /// </summary>
        public MediaTypeHeaderValue ContentType { get; }

        /// <summary>
        /// Creates the content of the request message.
        /// </summary>
        /// <returns>The content, or null for a request without a body.</returns>
        internal abstract HttpContent CreateContent();

        public override string ToString()
        {
            return string.Format("[HTTP Request: Method='{0}', URI='{1}', Content Type='{2}']", Method, Uri, ContentType);
        }
    }
}
