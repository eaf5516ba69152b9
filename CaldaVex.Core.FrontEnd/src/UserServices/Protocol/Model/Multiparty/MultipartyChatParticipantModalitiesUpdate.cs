namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Updates the modalities of a participant of a multiparty chat.
  /// </summary>
  public sealed class MultipartyChatParticipantModalitiesUpdate
    : AbstractMultipartyChatParticipantUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatParticipantModalitiesUpdate"/> type.
    /// </summary>
    /// <param name="activeModalities">The participant's active modalities.</param>
    /// <param name="isAudioMuted">Whether the participant's audio is muted.</param>
    public MultipartyChatParticipantModalitiesUpdate(SupportedChatModalities activeModalities, bool isAudioMuted)
    {
      this.ActiveModalities = activeModalities;
      this.IsAudioMuted = isAudioMuted;
    }

    /// <summary>
    /// Gets the participant's active modalities.
    /// </summary>
    public SupportedChatModalities ActiveModalities { get; }

    /// <summary>
    /// Gets whether the participant's audio is muted.
    /// </summary>
    public bool IsAudioMuted { get; }
  }
}
