/*
 * Asynchronous get and set of a single value of type T.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    public interface IRepositoryStrategy<T>
    {
        Task<T> GetAsync(bool forceLatest);

        Task SetAsync(T value);
    }
}
