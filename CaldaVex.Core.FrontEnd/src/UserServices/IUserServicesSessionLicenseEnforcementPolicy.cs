/*
 * Asynchronously reports the session license status for user services.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    public interface IUserServicesSessionLicenseEnforcementPolicy
    {
        Task<SessionLicenseStatus> GetSessionLicenseStatusAsync();
    }
}
