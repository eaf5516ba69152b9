namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

  /// <summary>
  /// Metadata giving the modalities active in an incoming multiparty chat.
  /// </summary>
  public sealed class MultipartyChatActiveModalitiesMetadata
    : AbstractMetadata
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatActiveModalitiesMetadata"/> type.
    /// </summary>
    /// <param name="activeModalities">The active modalities.</param>
    public MultipartyChatActiveModalitiesMetadata(SupportedChatModalities activeModalities)
    {
      this.ActiveModalities = activeModalities;
    }

    /// <summary>
    /// Gets the active modalities.
    /// </summary>
    public SupportedChatModalities ActiveModalities { get; }
  }
}
