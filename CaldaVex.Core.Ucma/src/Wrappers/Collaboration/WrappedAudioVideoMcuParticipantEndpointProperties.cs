/*
 * Immutable value that records, at construction, whether a participant endpoint's audio is muted;
 * the flag never changes afterwards.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  public sealed class WrappedAudioVideoMcuParticipantEndpointProperties {
    #region Constructor

    public WrappedAudioVideoMcuParticipantEndpointProperties(bool isAudioMuted) {
      IsAudioMuted = isAudioMuted;
    }

    #endregion

    #region Properties

    public bool IsAudioMuted { get; }

    #endregion
  }
}
