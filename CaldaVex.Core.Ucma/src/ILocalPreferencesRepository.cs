/*
 * Declares asynchronous string preferences keyed per endpoint and key, removable per endpoint or
 * all at once.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma
{
    public interface ILocalPreferencesRepository
    {
        Task<string> GetAsync( string endpointId, string key );

        Task SetAsync( string endpointId, string key, string value );

        Task RemoveAsync( string endpointId );

        Task RemoveAllAsync();
    }
}
