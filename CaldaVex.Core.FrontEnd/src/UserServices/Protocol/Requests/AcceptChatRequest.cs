namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Accepts a chat.
  /// </summary>
  public sealed class AcceptChatRequest
    : BaseClientRequest
  {
    /// <summary>
    /// The conversation ID names the chat being accepted.
    /// </summary>
    public AcceptChatRequest(int incomingRequestId, string conversationId)
      : base(incomingRequestId)
    {
      this.ConversationId = conversationId;
    }

    /// <summary>
    /// Gets the ID of the conversation that is being accepted.
    /// </summary>
    public string ConversationId { get; }
  }
}
