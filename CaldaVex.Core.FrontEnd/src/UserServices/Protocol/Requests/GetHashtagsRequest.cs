namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Get Hashtags in a chat .
  /// </summary>
  public sealed class GetHashtagsRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Neither argument is checked, so an empty or null search term reaches the handler unchanged.
    /// </summary>
    public GetHashtagsRequest(int incomingRequestId, string chatId, string searchTerm)
      : base(incomingRequestId)
    {
      this.ChatId = chatId;
      this.SearchTerm = searchTerm;
    }

    /// <summary>
    /// Gets the ID of the chat.
    /// </summary>
    public string ChatId { get; }
    public string SearchTerm { get; }
  }
}
