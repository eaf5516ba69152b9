using System;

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
    }
}
