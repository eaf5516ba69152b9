using System.Threading.Tasks;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Requests user settings from an Exchange Autodiscover service.
    /// </summary>
    public interface IAutodiscoverService
    {
        /// <summary>
        /// Asynchronously requests the user settings for the given email address from the given Autodiscover URL.
        /// </summary>
        Task<IUserSettingsResult> GetUserSettingsAsync(string emailAddress, string autodiscoverUrl);
    }
}
