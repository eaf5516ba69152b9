using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// Thrown when an HTTP request cannot be sent or its response cannot be received (e.g. the server cannot be
    /// reached or the connection breaks). Distinct from <see cref="System.Net.Http.HttpRequestException"/>, which it
    /// wraps.
    /// </summary>
    [Serializable]
    public class HttpRequestException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpRequestException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        public HttpRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpRequestException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected HttpRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
