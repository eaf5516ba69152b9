/*
 * Event data pairing a participant endpoint with a snapshot of its properties. Both values are
 * stored exactly as given, with no null checks, so a handler may receive either one as null.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;

  public class WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs : EventArgs {
    #region Constructor

    public WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs(IWrappedParticipantEndpoint participantEndpoint, WrappedAudioVideoMcuParticipantEndpointProperties participantEndpointProperties) {
      ParticipantEndpoint = participantEndpoint;
      ParticipantEndpointProperties = participantEndpointProperties;
    }

    #endregion

    #region Properties

    public IWrappedParticipantEndpoint ParticipantEndpoint { get; }

    public WrappedAudioVideoMcuParticipantEndpointProperties ParticipantEndpointProperties { get; }

    #endregion
  }
}
