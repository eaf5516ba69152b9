using System.IO;
using System.Net.Http;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// The response to an HTTP request whose body is read as a stream while it arrives.
    /// </summary>
    public sealed class HttpStreamResponseData : HttpResponseData<Stream>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpStreamResponseData"/> class.
        /// </summary>
        /// <param name="responseMessage">The response message; disposed with this instance.</param>
        /// <param name="data">The body stream.</param>
        public HttpStreamResponseData(HttpResponseMessage responseMessage, Stream data)
            : base(responseMessage, data)
        {
        }
    }
}
