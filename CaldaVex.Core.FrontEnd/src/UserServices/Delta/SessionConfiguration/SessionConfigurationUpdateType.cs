/*
 * Kinds of session configuration update: ICE server configurations and user photo permission.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration
{
    public enum SessionConfigurationUpdateType
    {
        IceServerConfigurationsUpdate,
        SetUserPhotoPermissionUpdate
    }
}
