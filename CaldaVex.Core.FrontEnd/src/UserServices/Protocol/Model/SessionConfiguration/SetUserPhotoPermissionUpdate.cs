/*
 * Session configuration update carrying a single flag for whether setting the user photo is
 * permitted.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration
{
  public sealed class SetUserPhotoPermissionUpdate
    : ISessionConfigurationUpdate
  {
    public SetUserPhotoPermissionUpdate(bool canSetUserPhoto)
    {
      this.CanSetUserPhoto = canSetUserPhoto;
    }

    public bool CanSetUserPhoto { get; }
  }
}
