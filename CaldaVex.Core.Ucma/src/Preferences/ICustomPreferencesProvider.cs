/*
 * Has the same two members as the custom preferences load/save strategy: load by label name, and
 * save by key and value.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences
{
    public interface ICustomPreferencesProvider
    {
        Task<string> LoadCustomPreferenceAsync(string labelName, bool forceLatest);
        Task SaveCustomPreferenceAsync(string preferenceKey, string preferenceValue);
    }
}
