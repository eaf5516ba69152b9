namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update whether the user is External or not.
  /// </summary>
  public sealed class IsExternalUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// True marks the user as external to their organisation.
    /// </summary>
    public IsExternalUpdate(bool isExternal)
    {
      this.IsExternal = isExternal;
    }

    public bool IsExternal { get; }
  }
}
