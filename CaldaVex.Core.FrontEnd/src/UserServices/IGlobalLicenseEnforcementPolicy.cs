/*
 * Asynchronous check of global license compliance that returns no value.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    public interface IGlobalLicenseEnforcementPolicy
    {
        Task AssertCompliantAsync();
    }
}
