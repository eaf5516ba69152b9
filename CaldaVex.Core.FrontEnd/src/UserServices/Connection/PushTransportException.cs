using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// An exception describing a push transport issue such as 
    /// lack of authentication for a push notification server 
    /// or an unexpected server response. Such exception is fatal.
    /// </summary>
    [Serializable]
    public sealed class PushTransportException : Exception
    {
        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="message">the exception message</param>
        public PushTransportException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="message">the exception message</param>
        /// <param name="innerException">an inner exception (can be added for diagnostic purposes only)</param>
        public PushTransportException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates an exception from serialized data.
        /// </summary>
        /// <param name="info">the serialization info</param>
        /// <param name="context">the serialization context</param>
        private PushTransportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
