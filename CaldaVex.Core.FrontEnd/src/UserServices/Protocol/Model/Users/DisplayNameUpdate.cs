/*
 * User update carrying a new display name, stored as given without null checks.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  public sealed class DisplayNameUpdate
    : AbstractUserUpdate
  {
    public DisplayNameUpdate(string displayName)
    {
      this.DisplayName = displayName;
    }

    public string DisplayName { get; }
  }
}
