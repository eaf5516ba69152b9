/*
 * Immutable value holding one flag, fixed at construction, that tells whether the session supports
 * audio.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  public sealed class WrappedAudioVideoMcuSessionProperties {
    #region Constructor

    public WrappedAudioVideoMcuSessionProperties(bool supportAudio) {
      SupportAudio = supportAudio;
    }

    #endregion

    #region Properties

    public bool SupportAudio { get; }

    #endregion
  }
}
