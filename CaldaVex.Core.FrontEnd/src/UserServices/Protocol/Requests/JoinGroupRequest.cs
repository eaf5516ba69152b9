namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Join a group.
  /// </summary>
  public sealed class JoinGroupRequest
    : BaseClientRequest
  {
    /// <summary>
    /// The group ID may lack its type prefix and is adjusted when requests and responses are
    /// converted.
    /// </summary>
    public JoinGroupRequest(int incomingRequestId, string groupId, string lastKnownGroupName)
      : base(incomingRequestId)
    {
      this.GroupId = groupId;
      this.LastKnownGroupName = lastKnownGroupName;
    }

    /// <summary>
    /// Gets the ID of the group.  This on the wire will include the type, which may be absent, and will require adjusting
    /// when requests / responses are converted.
    /// </summary>
    public string GroupId { get; }

    /// <summary>
    /// Gets the last known group name.  This is used for technical closed group backfilling, which
    /// would previously look up the info in the DB.
    /// </summary>
    public string LastKnownGroupName { get; }
  }
}
