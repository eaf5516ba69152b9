/*
 * Immutable response holding only the status of a conference invitation, fixed at construction.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  public sealed class WrappedConferenceInvitationResponse {
    #region Constructors

    public WrappedConferenceInvitationResponse(WrappedConferenceInvitationStatus status) {
      Status = status;
    }

    #endregion

    #region Properties

    public WrappedConferenceInvitationStatus Status { get; }

    #endregion
  }
}
