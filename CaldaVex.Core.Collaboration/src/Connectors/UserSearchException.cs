using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class UserSearchException : ConnectorException {
		/// <summary>
		/// The argument order differs from the other exceptions here, because the inner exception
		/// comes last.
		/// </summary>
		public UserSearchException(string message, SearchFailureReason failureReason, Exception innerException)
			: base (message, innerException) {
			// The reason is stored and then mirrored into Data under "FailureReason".
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		private UserSearchException(SerializationInfo info, StreamingContext context)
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
			// Written under the same key that Data uses.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
