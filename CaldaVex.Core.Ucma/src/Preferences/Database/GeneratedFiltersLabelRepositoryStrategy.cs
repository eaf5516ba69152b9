/*
 * Supplies the generated filters label to the shared strategy. On save, the base sends Serialize's
 * text with the last known sequence ID (0 if none) to the remote repository, records the returned
 * ID and stores the same text locally. Loads pass remote or local text to Deserialize, and a
 * missing remote entry returns CreateDefaultValue instead.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class GeneratedFiltersLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<IItemisedPreferencesLabel<IFilterPreferenceItem>, GeneratedFiltersPreferencesLabel>
    {
        private const string LabelName = "kedzie.GeneratedFilters";

        public GeneratedFiltersLabelRepositoryStrategy
        (
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            ISequenceIdManager sequenceIdManager,
            string endpointId,
            ISimpleAsyncOperationBuffer asyncOperationBuffer
        ) : base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
        {
        }

        protected override IItemisedPreferencesLabel<IFilterPreferenceItem> CreateDefaultValue()
        {
            var preferencesLabel = new GeneratedFiltersPreferencesLabel();
            // The empty input is the only state built without stored data, and the base returns
            // this instance without writing it to either repository.
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override IItemisedPreferencesLabel<IFilterPreferenceItem> Deserialize(string value)
        {
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new GeneratedFiltersPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(GeneratedFiltersPreferencesLabel value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
