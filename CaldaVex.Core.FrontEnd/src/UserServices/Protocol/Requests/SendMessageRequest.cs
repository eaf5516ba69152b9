using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Send a message to a chat.
  /// </summary>
  public sealed class SendMessageRequest
    : BaseClientRequest
  {
    /// <summary>
    /// The content is stored as given; its type decides how the message is handled.
    /// </summary>
    public SendMessageRequest(int incomingRequestId, string chatId, IMessageContent content)
      : base(incomingRequestId)
    {
      this.ChatId = chatId;
      this.Content = content;
    }

    /// <summary>
    /// Gets the ID of the chat.
    /// </summary>
    public string ChatId { get; }

    /// <summary>
    /// Gets the content of the message.
    /// </summary>
    public IMessageContent Content { get; }
  }
}
