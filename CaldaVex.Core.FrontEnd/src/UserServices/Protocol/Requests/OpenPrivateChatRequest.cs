namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Open a chat with a private contact
  /// </summary>
  public sealed class OpenPrivateChatRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Opens a private chat by chat ID; the value is not checked.
    /// </summary>
    public OpenPrivateChatRequest(int incomingRequestId, string chatId)
      : base(incomingRequestId)
    {
      this.ChatId = chatId;
    }

    /// <summary>
    /// Gets the chat ID.
    /// </summary>
    public string ChatId { get; }
  }
}
