namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Updates the location of the current meeting.
  /// </summary>
  public sealed class MeetingLocationUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MeetingLocationUpdate"/> type.
    /// </summary>
    public MeetingLocationUpdate(string location)
    {
      // Updates the location of the user's current meeting; the value is not checked.
      this.Location = location;
    }

    /// <summary>
    /// Gets the updated meeting location.
    /// </summary>
    public string Location { get; }
  }
}
