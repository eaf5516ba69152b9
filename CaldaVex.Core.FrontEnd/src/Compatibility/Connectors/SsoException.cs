using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    /// <summary>
    /// Represents a user-error during SSO based login
    /// </summary>
    [Serializable]
    public sealed class SsoException : Exception
    {
        /// <summary>
        /// Creates a new exception
        /// </summary>
        /// <param name="message">Exception message</param>
        public SsoException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates a new exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Original exception</param>
        public SsoException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates an exception from serialized data
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Serialization context</param>
        private SsoException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
