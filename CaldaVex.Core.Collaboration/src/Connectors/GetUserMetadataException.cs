namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Runtime.Serialization;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The exception that is thrown when the connector does not get the user metadata successfully.
    /// </summary>
    [Serializable]
    public sealed class GetUserMetadataException : ConnectorException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="GetUserMetadataException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="failureReason">The failure reason.</param>
        public GetUserMetadataException(string message, Exception innerException, GetUserMetadataFailureReason failureReason)
            : base(message, innerException)
        {
            // The reason is also placed in Data under the property's name so it appears wherever
            // the exception's Data is logged or inspected.
            this.FailureReason = failureReason;

            this.Data.Add(nameof(this.FailureReason), failureReason);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="GetUserMetadataException"/> from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private GetUserMetadataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.FailureReason = (GetUserMetadataFailureReason)info.GetValue(nameof(this.FailureReason), typeof(GetUserMetadataFailureReason));
        }

        /// <summary>
        /// Gets the reason why getting the user metadata could not be completed.
        /// </summary>
        public GetUserMetadataFailureReason FailureReason { get; }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Base GetObjectData is called before the check, so a null info is rejected by the
            // base call before this assertion runs.
            AssertionHelper.NotNull(info, nameof(info));

            // The value is written under the property name; reading it back needs a
            // deserialization constructor using the same key.
            info.AddValue(nameof(this.FailureReason), this.FailureReason);
        }
    }
}
