/*
 * Connector exception that records a failure reason and, optionally, the user ids involved. The
 * two shorter constructors both lead into the full one, passing null for whichever of the inner
 * exception or the user ids is missing. Both values are written by GetObjectData and read back by
 * the private serialization constructor under the keys "FailureReason" and "UserIds".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class PresencePublishSubscribeException : ConnectorException {
		public PresencePublishSubscribeException(string message, Exception innerException, PresencePublishSubscribeFailureReason failureReason)
			: this(message, innerException, null, failureReason) { }

		public PresencePublishSubscribeException(string message, IEnumerable<string> userIds, PresencePublishSubscribeFailureReason failureReason)
			: this (message, null, userIds, failureReason) { }

		public PresencePublishSubscribeException(string message, Exception innerException, IEnumerable<string> userIds, PresencePublishSubscribeFailureReason failureReason)
			: base (message, innerException) {
			UserIds = userIds;
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
			// Data gets only the number of ids, and only when ids were given. Count() may
			// enumerate the whole sequence at construction time.
			if (userIds != null)
				Data.Add("UserIdCount", userIds.Count());
		}

		private PresencePublishSubscribeException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (PresencePublishSubscribeFailureReason)info.GetValue("FailureReason", typeof(PresencePublishSubscribeFailureReason));
			// Reads back whatever GetObjectData stored, which is null when the exception was built
			// without user ids.
			UserIds = (IEnumerable<string>)info.GetValue("UserIds", typeof(IEnumerable<string>));
		}

		public IEnumerable<string> UserIds { get; }
		public PresencePublishSubscribeFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			info.AddValue("FailureReason", FailureReason);
			info.AddValue("UserIds", UserIds);
		}
	}
}
