namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Metadata carrying the name of the chat an unread message belongs to.
  /// </summary>
  public sealed class ChatNameMessageMetadata
    : IUnreadMessageMetadata
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="ChatNameMessageMetadata"/> type.
    /// </summary>
    /// <param name="chatName">The name of the chat.</param>
    public ChatNameMessageMetadata(string chatName)
    {
      this.ChatName = chatName;
    }

    /// <summary>
    /// Gets the name of the chat.
    /// </summary>
    public string ChatName { get; }
  }
}
