using System;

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
    }
}
