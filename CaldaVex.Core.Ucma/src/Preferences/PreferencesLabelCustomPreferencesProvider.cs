/*
 * Reads and writes single custom preference strings, each stored under its own label whose
 * repository strategy is built on every call from the label name. Loading first asks that
 * per-label strategy. Only when its value is null does it fall back to a shared dictionary label
 * keyed by the same name, and it returns null if that dictionary has no non-empty entry. Saving
 * writes only to the per-label strategy and never changes the shared dictionary, so once the
 * per-label value reads back non-null, the dictionary entry is no longer consulted.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences
{
    /// <summary>
    /// A class which implements <see cref="ICustomPreferencesProvider"/> by loading and saving
    /// custom preferences according to a preferences label key.
    /// </summary>
    internal sealed class PreferencesLabelCustomPreferencesProvider : ICustomPreferencesProvider
    {
        /// <summary>
        /// Builds a repository strategy for a given label name; both load and save call it each
        /// time instead of caching a strategy.
        /// </summary>
        private readonly ICustomPreferencesLabelRepositoryStrategyFactory customPreferencesRepositoryStrategyFactory;
        private readonly ICustomPreferencesLabelFactory customPreferencesLabelFactory;
        /// <summary>
        /// Strategy for the shared dictionary label, used only as the fallback source when loading.
        /// </summary>
        private readonly IRepositoryStrategy<CustomDictionaryPreferencesLabel> customDictionaryPreferencesRepositoryStrategy;

        public PreferencesLabelCustomPreferencesProvider(ICustomPreferencesLabelFactory customPreferencesLabelFactory,
            ICustomPreferencesLabelRepositoryStrategyFactory customPreferencesRepositoryStrategyFactory,
            IRepositoryStrategy<CustomDictionaryPreferencesLabel> customDictionaryPreferencesRepositoryStrategy)
        {
            AssertionHelper.NotNull(customPreferencesLabelFactory, nameof(customPreferencesLabelFactory));
            AssertionHelper.NotNull(customPreferencesRepositoryStrategyFactory, nameof(customPreferencesRepositoryStrategyFactory));
            AssertionHelper.NotNull(customDictionaryPreferencesRepositoryStrategy, nameof(customDictionaryPreferencesRepositoryStrategy));
            this.customPreferencesLabelFactory = customPreferencesLabelFactory;
            this.customDictionaryPreferencesRepositoryStrategy = customDictionaryPreferencesRepositoryStrategy;
            this.customPreferencesRepositoryStrategyFactory = customPreferencesRepositoryStrategyFactory;
        }

        public async Task<string> LoadCustomPreferenceAsync(string labelName, bool forceLatest)
        {
            AssertionHelper.NotNull(labelName, nameof(labelName));
            // The strategy is created per call, so the label name alone decides which stored label
            // is read.
            IRepositoryStrategy<ICustomPreferencesLabel> customPreferencesLabelRepositoryStrategy = customPreferencesRepositoryStrategyFactory.CreateStrategy(labelName);
            Logger.Verbose("Getting preferences label '{0}' from newly created custom preferences repository strategy.", labelName);
            ICustomPreferencesLabel customPreferencesLabel = await customPreferencesLabelRepositoryStrategy.GetAsync(forceLatest);
            var customPreferenceValue = customPreferencesLabel.Value;
            // Only null triggers the fallback: a per-label value of "" is returned as-is, and the
            // dictionary is never consulted.
            if (customPreferenceValue != null)
            {
                // The newly created label exists, so no need to load from the dictionary.
                return customPreferenceValue;
            }
            Logger.Verbose("Failing over fetching preferences label '{0}' from shared custom dictionary repository strategy as the preferences did not exist in the custom label.", labelName);
            // Label doesn't exist, so load from the existing dictionary.
            CustomDictionaryPreferencesLabel customDictionaryPreferencesLabel = await customDictionaryPreferencesRepositoryStrategy.GetAsync(forceLatest);
            // The out argument reuses customPreferenceValue, which is null here, so the check
            // below depends only on what this lookup produced.
            customDictionaryPreferencesLabel.Settings.TryGetValue(labelName, out customPreferenceValue);
            // Unlike the per-label check, empty counts as missing here: a dictionary entry of ""
            // falls through to the null return.
            if (!string.IsNullOrEmpty(customPreferenceValue))
            {
                Logger.Verbose("Returning value of length '{0}' for custom preferences label '{1}' from shared custom dictionary with keys '{2}'.",
                    customPreferenceValue.Length, labelName, string.Join(", ", customDictionaryPreferencesLabel.Settings.Keys));
                return customPreferenceValue;
            }
            Logger.Verbose("Returning empty value for custom preferences label '{0}' as the shared custom dictionary with keys '{1}' did not contain a value.",
                labelName,
                customDictionaryPreferencesLabel.Settings.Keys.Any() ? string.Join(", ", customDictionaryPreferencesLabel.Settings.Keys) : "<none>");
            // Null tells the caller that neither source held a usable value.
            return null;
        }

        public async Task SaveCustomPreferenceAsync(string preferenceKey, string preferenceValue)
        {
            AssertionHelper.NotNull(preferenceKey, nameof(preferenceKey));
            AssertionHelper.NotNull(preferenceValue, nameof(preferenceValue));
            // Keyed by preferenceKey, the same name that loading receives as labelName, so save
            // and load address the same label.
            IRepositoryStrategy<ICustomPreferencesLabel> customPreferencesLabelRepositoryStrategy = customPreferencesRepositoryStrategyFactory.CreateStrategy(preferenceKey);
            // A fresh label from the factory is written, not a previously loaded one, so only
            // Value is set by this method.
            ICustomPreferencesLabel customPreferencesLabel = customPreferencesLabelFactory.CreateLabel();
            customPreferencesLabel.Value = preferenceValue;
            await customPreferencesLabelRepositoryStrategy.SetAsync(customPreferencesLabel);
        }
    }
}
