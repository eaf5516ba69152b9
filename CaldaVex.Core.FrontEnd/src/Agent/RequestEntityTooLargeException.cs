namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Runtime.Serialization;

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

        /// <summary>
        /// Initialises a new instance of the <see cref="RequestEntityTooLargeException" /> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected RequestEntityTooLargeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
