namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Updates the summary of a conversation's last message.
  /// </summary>
  public sealed class ConversationMessageSummaryUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="ConversationMessageSummaryUpdate"/> type.
    /// </summary>
    /// <param name="lastMessageText">The display text of the last message.</param>
    /// <param name="lastMessageSenderId">The ID of the sender of the last message.</param>
    /// <param name="lastMessageTimestamp">The time of the last message, in milliseconds since the Unix epoch.</param>
    /// <param name="lastMessageSenderAlias">The alias the sender used, if any.</param>
    public ConversationMessageSummaryUpdate(string lastMessageText, string lastMessageSenderId, long lastMessageTimestamp, string lastMessageSenderAlias)
    {
      this.LastMessageText = lastMessageText;
      this.LastMessageSenderId = lastMessageSenderId;
      this.LastMessageTimestamp = lastMessageTimestamp;
      this.LastMessageSenderAlias = lastMessageSenderAlias;
    }

    /// <summary>
    /// Gets the display text of the last message.
    /// </summary>
    public string LastMessageText { get; }

    /// <summary>
    /// Gets the ID of the sender of the last message.
    /// </summary>
    public string LastMessageSenderId { get; }

    /// <summary>
    /// Gets the time of the last message, in milliseconds since the Unix epoch.
    /// </summary>
    public long LastMessageTimestamp { get; }

    /// <summary>
    /// Gets the alias the sender used, if any.
    /// </summary>
    public string LastMessageSenderAlias { get; }
  }
}
