namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Request to remove a private chat.
  /// </summary>
  public sealed class RemovePrivateChatRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Removes a private chat by ID.
    /// </summary>
    public RemovePrivateChatRequest(int incomingRequestId, string chatId) : base(incomingRequestId)
    {
      this.ChatId = chatId;
    }

    public string ChatId { get; }
  }
}
