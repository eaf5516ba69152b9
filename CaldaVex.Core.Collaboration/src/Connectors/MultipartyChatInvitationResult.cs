using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {
	/// <summary>
	/// Represents the result of a Multiparty Chat Invitation.
	/// </summary>
	public sealed class MultipartyChatInvitationResult {
		/// <summary>
		/// Initializes a new instance of the <see cref="MultipartyChatInvitationResult"/> class.
		/// </summary>
		/// <param name="participantId">The ID of the participant.</param>
		/// <param name="multipartyChatInvitationResultStatus">The status of the multiparty chat invitation intended for the participant.</param>
		public MultipartyChatInvitationResult(string participantId, MultipartyChatInvitationResultStatus multipartyChatInvitationResultStatus) {
			// Only the participant ID is checked here, and an empty string is allowed. The status
			// is an enum value and is stored exactly as it was given, with no range check.
			AssertionHelper.NotNull(participantId, nameof(participantId));

			ParticipantId = participantId;
			Status = multipartyChatInvitationResultStatus;
		}

		/// <summary>
		/// Gets the ID of the participant.
		/// </summary>
		public string ParticipantId { get; }
		/// <summary>
		/// Gets the status of the multiparty chat invitation intended for the participant.
		/// </summary>
		public MultipartyChatInvitationResultStatus Status { get; }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			// The status is formatted with its enum name, so renaming an enum member also changes
			// this text and any log output that matches on it.
			return string.Format("[Multiparty Invitation Result: Participant ID='{0}', Status: '{1}']", ParticipantId, Status);
		}
	}
}
