namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Updates the location of the endpoint associated with the user.
  /// </summary>
  public sealed class EndpointLocationUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="EndpointLocationUpdate"/> type.
    /// </summary>
    public EndpointLocationUpdate(string location)
    {
      // Location of the endpoint tied to the user, not the meeting.
      this.Location = location;
    }

    /// <summary>
    /// Gets the updated endpoint location.
    /// </summary>
    public string Location { get; }
  }
}
