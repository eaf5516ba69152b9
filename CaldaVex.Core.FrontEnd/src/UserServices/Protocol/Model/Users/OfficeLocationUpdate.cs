namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update office location of a user.
  /// </summary>
  public sealed class OfficeLocationUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The location is not checked.
    /// </summary>
    public OfficeLocationUpdate(string location)
    {
      this.Location = location;
    }

    public string Location { get; }
  }
}
