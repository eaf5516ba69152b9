using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Represents an exceptional outcome that occurs during the negotiation steps of a call, utilized by an
    /// <see cref="IVoiceConnector"/>.
    /// </summary>
    [Serializable]
    public sealed class CallNegotiationException : ConnectorException
    {
        /// <summary>
        /// Instantiates a new <see cref="CallNegotiationException"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="innerException">
        /// The base exception.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the Call Negotiation having failed.
        /// </param>
        public CallNegotiationException(string message, Exception innerException, CallNegotiationFailureReason failureReason) : base(message, innerException)
        {
            // The reason goes into Data so a handler catching ConnectorException can still read
            // it.
            FailureReason = failureReason;
            Data.Add(nameof(FailureReason), FailureReason);
        }

        /// <summary>
        /// Instantiates a new <see cref="CallNegotiationException"/> from serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The serialization context.
        /// </param>
        private CallNegotiationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Gets the specific reason for the call negotiation having failed.
        /// </summary>
        public CallNegotiationFailureReason FailureReason { get; }
    }
}
