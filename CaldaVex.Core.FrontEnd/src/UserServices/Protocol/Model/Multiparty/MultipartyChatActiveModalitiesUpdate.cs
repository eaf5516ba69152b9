namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Updates the modalities active in a multiparty chat.
  /// </summary>
  public sealed class MultipartyChatActiveModalitiesUpdate
    : AbstractMultipartyChatUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatActiveModalitiesUpdate"/> type.
    /// </summary>
    /// <param name="activeModalities">The active modalities.</param>
    public MultipartyChatActiveModalitiesUpdate(SupportedChatModalities activeModalities)
    {
      this.ActiveModalities = activeModalities;
    }

    /// <summary>
    /// Gets the active modalities.
    /// </summary>
    public SupportedChatModalities ActiveModalities { get; }
  }
}
