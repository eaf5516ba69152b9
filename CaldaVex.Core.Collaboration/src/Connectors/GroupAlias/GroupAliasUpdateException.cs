namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    using System;
    using System.Runtime.Serialization;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Thrown to indicate that a <see cref="IGroupAliasServices" /> failed to set an alias for one or more users in a group.
    /// </summary>
    [Serializable]
    public sealed class GroupAliasUpdateException : Exception
    {
        /// <summary>
        /// Used when there is no underlying cause; it delegates to the full constructor with a null
        /// inner exception.
        /// </summary>
        public GroupAliasUpdateException(string message, GroupAliasUpdateFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        public GroupAliasUpdateException(string message, Exception innerException, GroupAliasUpdateFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
            // Also put in Data under "FailureReason", so handlers that only see the base Exception
            // can still read the reason. Data.Add throws if that key is already present.
            Data.Add(nameof(FailureReason), failureReason);
        }

        private GroupAliasUpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FailureReason = (GroupAliasUpdateFailureReason)info.GetValue(nameof(FailureReason), typeof(GroupAliasUpdateFailureReason));
        }

        public GroupAliasUpdateFailureReason FailureReason { get; }

        /// <summary>
        /// Adds the reason to the serialized data as well. The serialization constructor reads it
        /// back, so deserializing this type restores FailureReason.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            AssertionHelper.NotNull(info, nameof(info));

            info.AddValue(nameof(FailureReason), FailureReason);
        }
    }
}
