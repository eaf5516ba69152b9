using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public abstract class GroupOperationException : ConnectorException {
		/// <summary>
		/// The inner exception passed to the base is null.
		/// </summary>
		protected GroupOperationException(string message, GroupOperationFailureReason failureReason)
			: this (message, null, failureReason) { }

		protected GroupOperationException(string message, Exception innerException, GroupOperationFailureReason failureReason)
			: base (message, innerException) {

			// The reason is set before Data.Add, so all derived group exceptions expose it in both
			// places.
			FailureReason = failureReason;

			// ReSharper disable once VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		protected GroupOperationException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (GroupOperationFailureReason)info.GetValue("FailureReason", typeof(GroupOperationFailureReason));
		}

		/// <summary>
		/// Every group exception inherits this property and its "FailureReason" Data entry.
		/// </summary>
		public GroupOperationFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// Derived group exceptions inherit this override and do not need to add the key again.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
