/*
 * A connector exception that records why authentication failed. The reason is kept in a read-only
 * property and copied into the exception's Data dictionary. GetObjectData writes it to
 * serialization data and the private constructor reads it back, so it survives a serialization
 * round trip.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Runtime.Serialization;

    using CaldaVex.Core.Common.Runtime;

    [Serializable]
    public sealed class AuthenticationException : ConnectorException
    {
        public AuthenticationException(string message, AuthenticationFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        public AuthenticationException(string message, Exception innerException, AuthenticationFailureReason failureReason)
            : base(message, innerException)
        {
            this.FailureReason = failureReason;
            // The key is the property name, so code that holds this only as a plain Exception can
            // still read the reason from Data.
            this.Data.Add(nameof(this.FailureReason), failureReason);
        }

        private AuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the value that GetObjectData stored under the same key and casts it back to
            // the reason enum.
            this.FailureReason = (AuthenticationFailureReason)info.GetValue(nameof(this.FailureReason), typeof(AuthenticationFailureReason));
        }

        public AuthenticationFailureReason FailureReason { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            AssertionHelper.NotNull(info, nameof(info));
            // The deserialization constructor reads this value back under the same key.
            info.AddValue(nameof(this.FailureReason), this.FailureReason);
        }
    }
}
