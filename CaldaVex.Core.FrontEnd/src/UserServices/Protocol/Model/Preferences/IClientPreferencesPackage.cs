namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
    /// <summary>
    /// The client settings of one client platform, stored and sent back as one package. Each platform (mobile, web) has its own concrete package type.
    /// </summary>
    public interface IClientPreferencesPackage
    {
    }
}
