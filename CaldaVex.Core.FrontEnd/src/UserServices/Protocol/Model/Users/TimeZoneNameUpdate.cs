namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update Time Zone Name Update
  /// </summary>
  public sealed class TimeZoneNameUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The name is not checked.
    /// </summary>
    public TimeZoneNameUpdate(string name)
    {
      this.Name = name;
    }

    public string Name { get; }
  }
}
