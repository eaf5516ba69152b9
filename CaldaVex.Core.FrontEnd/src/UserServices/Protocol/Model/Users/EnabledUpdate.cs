namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update enabled flag of a private user.
  /// </summary>
  public sealed class EnabledUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Updates the enabled flag of a private user.
    /// </summary>
    public EnabledUpdate(bool enabled)
    {
      this.Enabled = enabled;
    }

    public bool Enabled { get; }
  }
}
