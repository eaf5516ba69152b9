/*
 * Like GetGroupMetadataException, it only forwards to GroupOperationException. Callers may omit
 * the inner exception, and the private constructor lets the base restore FailureReason during
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class GroupJoinException : GroupOperationException {
		public GroupJoinException(string message, Exception innerException, GroupOperationFailureReason failureReason)
			: base (message, innerException, failureReason) { }

		public GroupJoinException(string message, GroupOperationFailureReason failureReason)
			: base (message, failureReason) { }

		private GroupJoinException(SerializationInfo info, StreamingContext context)
			: base (info, context) { }
	}
}
