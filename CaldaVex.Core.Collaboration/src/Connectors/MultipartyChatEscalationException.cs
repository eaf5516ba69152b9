namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Runtime.Serialization;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The exception that is thrown when the connector cannot escalate the given chat into a multiparty chat.
    /// </summary>
    [Serializable]
    public sealed class MultipartyChatEscalationException : ConnectorException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="MultipartyChatEscalationException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="failureReason">The failure reason.</param>
        /// <param name="innerException">The inner exception.</param>
        public MultipartyChatEscalationException(
            string message,
            MultipartyChatEscalationFailureReason failureReason,
            Exception innerException)
            : base(message, innerException)
        {
            // The reason is kept both as a property and in Data, so it is visible whether the
            // caller catches this type or a base type.
            this.FailureReason = failureReason;

            this.Data.Add(nameof(this.FailureReason), failureReason);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="MultipartyChatEscalationException"/> from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private MultipartyChatEscalationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.FailureReason = (MultipartyChatEscalationFailureReason)info.GetValue(nameof(this.FailureReason), typeof(MultipartyChatEscalationFailureReason));
        }

        /// <summary>
        /// The reason why escalation was not completed.
        /// </summary>
        public MultipartyChatEscalationFailureReason FailureReason { get; }

        /// <summary>
        /// The reason is added to the serialized data after the base fields, so it travels with the
        /// exception across serialization boundaries.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info reaches the base call first, so any null handling there happens before
            // this assertion.
            base.GetObjectData(info, context);
            AssertionHelper.NotNull(info, nameof(info));

            info.AddValue(nameof(this.FailureReason), this.FailureReason);
        }
    }
}
