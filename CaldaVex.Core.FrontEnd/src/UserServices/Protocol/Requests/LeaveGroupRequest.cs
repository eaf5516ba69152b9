namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Leave a chat.
  /// </summary>
  public sealed class LeaveGroupRequest
    : BaseClientRequest
  {
    /// <summary>
    /// The chat ID argument is stored as the group ID.
    /// </summary>
    public LeaveGroupRequest(int incomingRequestId, string chatId)
      : base(incomingRequestId)
    {
      this.GroupId = chatId;
    }

    /// <summary>
    /// Gets the ID of the group.
    /// </summary>
    public string GroupId { get; }
  }
}
