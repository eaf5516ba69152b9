/*
 * Loads a custom preference by label name and saves one by key and value, both asynchronously.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences
{
    public interface ICustomPreferencesLoadSaveStrategy
    {
        Task<string> LoadCustomPreferenceAsync(string labelName, bool forceLatest);
        Task SaveCustomPreferenceAsync(string preferenceKey, string preferenceValue);
    }
}
