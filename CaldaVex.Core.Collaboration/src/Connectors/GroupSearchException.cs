using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Only one public constructor is shown, and it takes an inner exception, which may be null.
	/// </summary>
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class GroupSearchException : ConnectorException {
		public GroupSearchException(string message, Exception innerException, SearchFailureReason failureReason)
			: base (message, innerException) {
			// The reason is also stored in Data under "FailureReason", so a handler that only sees
			// Exception.Data can read it.
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		private GroupSearchException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (SearchFailureReason)info.GetValue("FailureReason", typeof(SearchFailureReason));
		}

		public SearchFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// Written under the same key name that Data uses.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
