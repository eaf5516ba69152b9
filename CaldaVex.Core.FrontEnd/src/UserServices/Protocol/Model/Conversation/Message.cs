namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  using CaldaVex.Core.Collaboration.Model.Messages;

  /// <summary>
  /// One message of a conversation as the client receives it.
  /// </summary>
  public sealed class Message
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="Message"/> type.
    /// </summary>
    /// <param name="messageId">The ID of the message within the session; history messages have negative IDs.</param>
    /// <param name="timestamp">The time of the message, in milliseconds since the Unix epoch.</param>
    /// <param name="fromUserId">The ID of the user that sent the message.</param>
    /// <param name="content">The content of the message.</param>
    /// <param name="externalMessageId">The serialized ID of the message at the server.</param>
    /// <param name="senderAlias">The alias the sender used, if any.</param>
    public Message(long messageId, long timestamp, string fromUserId, IMessageContent content, string externalMessageId, string senderAlias)
    {
      this.MessageId = messageId;
      this.Timestamp = timestamp;
      this.FromUserId = fromUserId;
      this.Content = content;
      this.ExternalMessageId = externalMessageId;
      this.SenderAlias = senderAlias;
    }

    /// <summary>
    /// Gets the ID of the message within the session; history messages have negative IDs.
    /// </summary>
    public long MessageId { get; }

    /// <summary>
    /// Gets the time of the message, in milliseconds since the Unix epoch.
    /// </summary>
    public long Timestamp { get; }

    /// <summary>
    /// Gets the ID of the user that sent the message.
    /// </summary>
    public string FromUserId { get; }

    /// <summary>
    /// Gets the content of the message.
    /// </summary>
    public IMessageContent Content { get; }

    /// <summary>
    /// Gets the serialized ID of the message at the server.
    /// </summary>
    public string ExternalMessageId { get; }

    /// <summary>
    /// Gets the alias the sender used, if any.
    /// </summary>
    public string SenderAlias { get; }
  }
}
