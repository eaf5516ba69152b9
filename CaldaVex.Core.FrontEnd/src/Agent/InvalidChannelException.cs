using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// The exception that is thrown when a channel request has failed.
    /// </summary>
    /// @since 11.5.1009
    /// @esterpackage
    /// @analyzed 11.5.1009
    [Serializable]
    public class InvalidChannelException : ChannelRequestFailedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidChannelException"/> class.
        /// </summary>
        /// <param name="message">A message describing the exception.</param>
        /// @since 11.5.1009
        public InvalidChannelException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidChannelException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected InvalidChannelException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
