/*
 * Reads preference state by key, and writes string data under a key with a sequence id, getting
 * back an int.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal interface IRemotePreferencesRepository
    {
        Task<RemotePreferencesState> GetAsync(string key);

        Task<int> SetAsync(string key, string data, int sequenceId);
    }
}
