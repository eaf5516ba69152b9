namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update presence activity of a user.
  /// </summary>
  public sealed class PresenceActivityUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Stores the new presence activity as given.
    /// </summary>
    public PresenceActivityUpdate(PresenceActivity presenceActivity)
    {
      this.PresenceActivity = presenceActivity;
    }

    public PresenceActivity PresenceActivity { get; }
  }
}
