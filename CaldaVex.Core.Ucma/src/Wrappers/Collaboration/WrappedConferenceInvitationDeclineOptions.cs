/*
 * Immutable decline options holding one response code, stored without any range check.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  public sealed class WrappedConferenceInvitationDeclineOptions {
    #region Constructors

    public WrappedConferenceInvitationDeclineOptions(int responseCode) {
      ResponseCode = responseCode;
    }

    #endregion

    #region Properties

    public int ResponseCode { get; }

    #endregion
  }
}
