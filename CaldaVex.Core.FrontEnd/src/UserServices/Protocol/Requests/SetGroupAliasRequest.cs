namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Set Alias on the group.
  /// </summary>
  public sealed class SetGroupAliasRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Neither ID nor alias is checked here; both may be null.
    /// </summary>
    public SetGroupAliasRequest(int incomingRequestId, string groupId, string alias)
      : base(incomingRequestId)
    {
      this.GroupId = groupId;
      this.Alias = alias;
    }

    /// <summary>
    /// Gets the ID of the relevant group.
    /// </summary>
    public string GroupId { get; }

    public string Alias { get; }


    public override string ToString()
    {
      return $"[Set Group Alias Request: Group ID='{this.GroupId ?? "<none>"}', Alias='{this.Alias ?? "<none>"}']";
    }
  }
}
