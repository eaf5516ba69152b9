namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Base class for updates for users.
  /// </summary>
  public abstract class AbstractUserUpdate
  {
    /// <summary>
    /// Base for the user update kinds; it holds no state itself.
    /// </summary>
    protected AbstractUserUpdate()
    {
    }
  }
}
