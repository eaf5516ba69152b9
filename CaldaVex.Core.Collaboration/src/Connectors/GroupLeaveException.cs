/*
 * Group-operation exception with one public constructor, which takes an explicit inner exception
 * argument that may be null. FailureReason handling and serialization come from
 * GroupOperationException.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class GroupLeaveException : GroupOperationException {

		public GroupLeaveException(string message, Exception innerException, GroupOperationFailureReason failureReason)
			: base (message, innerException, failureReason) { }

		private GroupLeaveException(SerializationInfo info, StreamingContext context)
			: base (info, context) { }
	}
}
