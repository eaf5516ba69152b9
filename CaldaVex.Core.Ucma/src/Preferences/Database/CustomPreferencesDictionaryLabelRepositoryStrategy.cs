/*
 * Supplies parsing and saving for the custom settings dictionary to the shared strategy. Both type
 * arguments are the same class, so the value SetAsync checks and casts is the same type that
 * GetAsync returns. Loading the empty string gives the value returned when the remote repository
 * has nothing stored under the label.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class CustomPreferencesDictionaryLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<CustomDictionaryPreferencesLabel, CustomDictionaryPreferencesLabel>
    {
        /// <summary>
        /// Matches the format CustomPreferencesLabelNameGenerator produces, so
        /// GetLabelName("CustomSettings") yields this same key.
        /// </summary>
        private const string LabelName = "curtain.CustomSettings";

        public CustomPreferencesDictionaryLabelRepositoryStrategy
        (
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            ISequenceIdManager sequenceIdManager,
            string endpointId,
            ISimpleAsyncOperationBuffer asyncOperationBuffer
        ) : base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
        {
        }

        protected override CustomDictionaryPreferencesLabel CreateDefaultValue()
        {
            var preferencesLabel = new CustomDictionaryPreferencesLabel();
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override CustomDictionaryPreferencesLabel Deserialize(string value)
        {
            // Null is refused here even though the base parameter allows it.
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new CustomDictionaryPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(CustomDictionaryPreferencesLabel value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
