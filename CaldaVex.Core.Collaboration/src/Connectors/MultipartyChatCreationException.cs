/*
 * A connector exception that records why creating a multiparty chat failed. The reason is kept in
 * a read-only property and copied into the Data dictionary under the property's name.
 * GetObjectData writes it to serialization data under that same name, and the private constructor
 * reads it back.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Runtime.Serialization;
    
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The exception that is thrown when the connector cannot create a new multiparty chat.
    /// </summary>
    [Serializable]
    public sealed class MultipartyChatCreationException : ConnectorException
    {
        /// <summary>
        /// The failure reason comes before the inner exception in this parameter list, the reverse
        /// of AuthenticationException's constructor.
        /// </summary>
        public MultipartyChatCreationException(
            string message,
            MultipartyChatCreationFailureReason failureReason,
            Exception innerException)
            : base(message, innerException)
        {
            this.FailureReason = failureReason;

            this.Data.Add(nameof(this.FailureReason), failureReason);
        }

        private MultipartyChatCreationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Must read the same key that GetObjectData writes, or deserialization fails to find
            // the value.
            this.FailureReason = (MultipartyChatCreationFailureReason)info.GetValue(nameof(this.FailureReason), typeof(MultipartyChatCreationFailureReason));
        }

        public MultipartyChatCreationFailureReason FailureReason { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            AssertionHelper.NotNull(info, nameof(info));

            info.AddValue(nameof(this.FailureReason), this.FailureReason);
        }
    }
}
