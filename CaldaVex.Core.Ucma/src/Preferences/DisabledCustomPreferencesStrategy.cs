/*
 * Stands in for custom preference storage: loads always yield null and saves finish at once
 * without storing anything.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class DisabledCustomPreferencesStrategy : ICustomPreferencesLoadSaveStrategy
    {
        public Task<string> LoadCustomPreferenceAsync(string labelName, bool forceLatest)
        {
            return Task.FromResult<string>(null);
        }

        public Task SaveCustomPreferenceAsync(string preferenceKey, string preferenceValue)
        {
            return Task.CompletedTask;
        }
    }
}
