using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a failed user subscription.
	/// </summary>
	public sealed class UserSubscriptionFailedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="UserSubscriptionFailedEventArgs"/> class.
		/// </summary>
		/// <param name="userId">The user identifier.</param>
		/// <param name="reasonForFailure">The reason for failure.</param>
		public UserSubscriptionFailedEventArgs(string userId, PresencePublishSubscribeFailureReason reasonForFailure) {
			// The user ID must be non-null. The reason is stored without a check.
			AssertionHelper.NotNull(userId, nameof(userId));

			UserId = userId;
			ReasonForFailure = reasonForFailure;
		}

		/// <summary>
		/// Gets the user identifier.
		/// </summary>
		public string UserId { get; }
		/// <summary>
		/// Gets the reason for failure.
		/// </summary>
		public PresencePublishSubscribeFailureReason ReasonForFailure { get; }
	}
}
