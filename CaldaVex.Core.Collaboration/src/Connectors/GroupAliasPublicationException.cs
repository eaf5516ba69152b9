using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Represents the exceptional case of the publication of an alias for a group failing.
    /// </summary>
    [Serializable]
    public sealed class GroupAliasPublicationException : ConnectorException
    {
        /// <summary>
        /// Instantiates a new <see cref="GroupAliasPublicationException"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the group alias publication having failed.
        /// </param>
        public GroupAliasPublicationException(string message, GroupAliasPublicationFailureReason failureReason) : this(message, null, failureReason)
        {
        }

        /// <summary>
        /// Instantiates a new <see cref="GroupAliasPublicationException"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="innerException">
        /// The base exception.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the group alias publication having failed.
        /// </param> 
        public GroupAliasPublicationException(string message, Exception innerException, GroupAliasPublicationFailureReason failureReason) : base(message, innerException)
        {
            // The short constructor chains here with a null inner exception, so the reason is
            // always recorded in Data.
            FailureReason = failureReason;
            Data.Add(nameof(FailureReason), failureReason);
        }

        /// <summary>
        /// Instantiates a new <see cref="GroupAliasPublicationException"/> from serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization information.
        /// </param>
        /// <param name="context">
        /// The streaming context.
        /// </param>
        private GroupAliasPublicationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            FailureReason = (GroupAliasPublicationFailureReason)info.GetValue("FailureReason", typeof(GroupAliasPublicationFailureReason));
        }

        /// <summary>
        /// Gets the specific reason for the group alias publication having failed.
        /// </summary>
        public GroupAliasPublicationFailureReason FailureReason { get; }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">
        /// The serialization information.
        /// </param>
        /// <param name="context">
        /// The streaming context.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="info"/> is null.
        /// </exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base is populated first. Data already holds the reason, and the extra named
            // value sits alongside it.
            base.GetObjectData(info, context);

            // This check runs after base.GetObjectData, so a null info reaches the base call first
            // and is not rejected by this assertion.
            AssertionHelper.NotNull(info, "info");

            // Only a value is written here. The deserialization constructor reads it back under
            // the same key.
            info.AddValue("FailureReason", FailureReason);
        }
    }
}
