namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;

    /// <summary>
    /// Exception for when a request entity is too large.
    /// </summary>
    [Serializable]
    public class RequestEntityTooLargeException : Exception
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="RequestEntityTooLargeException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public RequestEntityTooLargeException(string message) : base(message)
        {
        }
    }
}
