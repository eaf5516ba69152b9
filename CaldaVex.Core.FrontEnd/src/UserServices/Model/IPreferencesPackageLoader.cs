/*
 * Loads a preferences package of the given type asynchronously.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System.Threading.Tasks;

    interface IPreferencesPackageLoader<TPreferencesPackage>
    {
        Task<TPreferencesPackage> LoadPackageAsync();
    }
}
