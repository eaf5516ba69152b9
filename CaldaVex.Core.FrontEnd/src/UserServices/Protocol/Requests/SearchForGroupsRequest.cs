namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// A request to search for groups that are open and join able against the supplied search parameter.
  /// </summary>
  public sealed class SearchForGroupsRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="SearchForGroupsRequest"/> type.
    /// </summary>
    public SearchForGroupsRequest(int incomingRequestId, string name)
      : base(incomingRequestId)
    {
      this.Name = name;
    }

    /// <summary>
    /// Gets the partial or full group name to search for.
    /// </summary>
    public string Name { get; }
  }
}
