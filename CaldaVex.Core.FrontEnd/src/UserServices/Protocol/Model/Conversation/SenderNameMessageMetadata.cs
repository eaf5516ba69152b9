namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Metadata carrying the display name of the sender of an unread message.
  /// </summary>
  public sealed class SenderNameMessageMetadata
    : IUnreadMessageMetadata
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="SenderNameMessageMetadata"/> type.
    /// </summary>
    /// <param name="senderName">The display name of the sender.</param>
    public SenderNameMessageMetadata(string senderName)
    {
      this.SenderName = senderName;
    }

    /// <summary>
    /// Gets the display name of the sender.
    /// </summary>
    public string SenderName { get; }
  }
}
