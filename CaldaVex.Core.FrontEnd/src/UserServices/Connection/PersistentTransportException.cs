using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// An exception describing a persistent connection transport issue.
    /// </summary>
    [Serializable]
    public sealed class PersistentTransportException : Exception
    {
        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="message">the exception message</param>
        /// <param name="innerException">an inner exception (can be added for diagnostic purposes only)</param>
        public PersistentTransportException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates an exception from serialized data.
        /// </summary>
        /// <param name="info">the serialization info</param>
        /// <param name="context">the serialization context</param>
        private PersistentTransportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
