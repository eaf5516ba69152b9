namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// The unread count of one chat.
  /// </summary>
  public sealed class UnreadCount
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="UnreadCount"/> type.
    /// </summary>
    /// <param name="chatId">The ID of the chat.</param>
    /// <param name="unreadCountUpdate">The unread count update of the chat.</param>
    public UnreadCount(string chatId, UnreadCountUpdate unreadCountUpdate)
    {
      this.ChatId = chatId;
      this.UnreadCountUpdate = unreadCountUpdate;
    }

    /// <summary>
    /// Gets the ID of the chat.
    /// </summary>
    public string ChatId { get; }

    /// <summary>
    /// Gets the unread count update of the chat.
    /// </summary>
    public UnreadCountUpdate UnreadCountUpdate { get; }
  }
}
