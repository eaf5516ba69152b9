using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Indicates that an error regarding UCMA's interactions with the Remote Contact service occurred.
    /// </summary>
    [Serializable]
    internal sealed class RemoteContactServicesException : UcmaConnectorException
    {
        /// <summary>
        /// Creates an instance of a <see cref="RemoteContactServicesException"/>.
        /// </summary>
        /// <param name="message">The technical message relating to this exception.</param>
        /// <param name="innerException">The exception that caused the exception to be thrown.</param>
        public RemoteContactServicesException(string message, Exception innerException)
            : base(message, innerException)
        {
            // All work is done in base constructor.
        }

        /// <summary>
        /// Creates an instance of a <see cref="RemoteContactServicesException"/> from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private RemoteContactServicesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
