namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// The result of a user settings request: the settings or a redirect.
    /// </summary>
    public interface IUserSettingsResult
    {

    }
}
