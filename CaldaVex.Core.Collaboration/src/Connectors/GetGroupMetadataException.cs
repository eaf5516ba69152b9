/*
 * Exception for a group operation that adds no state of its own: both public constructors and the
 * serialization constructor forward to GroupOperationException, which keeps the failure reason in
 * FailureReason, in Data and in serialized form.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class GetGroupMetadataException : GroupOperationException {

		public GetGroupMetadataException(string message, GroupOperationFailureReason failureReason)
			: base (message, failureReason) { }

		public GetGroupMetadataException(string message, Exception innerException, GroupOperationFailureReason failureReason)
			: base (message, innerException, failureReason) { }

		private GetGroupMetadataException(SerializationInfo info, StreamingContext context)
			: base (info, context) { }
	}
}
