/*
 * Passes custom preference loads and saves straight through to an ICustomPreferencesProvider. It
 * adds only null checks on the label, key and value. The forceLatest flag and the returned task
 * come unchanged from the provider.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class CustomPreferencesLoadSaveStrategy : ICustomPreferencesLoadSaveStrategy
    {
        private readonly ICustomPreferencesProvider customPreferencesProvider;

        public CustomPreferencesLoadSaveStrategy(ICustomPreferencesProvider customPreferencesProvider)
        {
            // The provider is required because every call below delegates to it without any
            // fallback.
            AssertionHelper.NotNull(customPreferencesProvider, "customPreferencesProvider");

            this.customPreferencesProvider = customPreferencesProvider;
        }

        public Task<string> LoadCustomPreferenceAsync(string labelName, bool forceLatest)
        {
            AssertionHelper.NotNull(labelName, "labelName");

            // The provider's task is returned directly, so its result and any failure reach the
            // caller unaltered.
            return customPreferencesProvider.LoadCustomPreferenceAsync(labelName, forceLatest);
        }

        public Task SaveCustomPreferenceAsync(string preferenceKey, string preferenceValue)
        {
            AssertionHelper.NotNull(preferenceKey, "preferenceKey");
            AssertionHelper.NotNull(preferenceValue, "preferenceValue");

            return customPreferencesProvider.SaveCustomPreferenceAsync(preferenceKey, preferenceValue);
        }
    }
}
