/*
 * Adapts the IM contacts label to the shared strategy, which maps repository failures to load or
 * save exceptions and calls these overrides to create, parse and write the label. Deserialize runs
 * inside the base's try blocks, so a SerializationException while loading becomes a
 * PreferencesLoadException with the InvalidData reason. Serialize runs in a block that catches
 * only repository and InvalidOperationException errors.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class ImContactsLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<IItemisedPreferencesLabel<IImContactPreferenceItem>, ImContactsPreferencesLabel>
    {
        /// <summary>
        /// Key shared by the sequence ID manager and both repositories for this label.
        /// </summary>
        private const string LabelName = "kedzie.IMChannels";

        public ImContactsLabelRepositoryStrategy
        (
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            ISequenceIdManager sequenceIdManager,
            string endpointId,
            ISimpleAsyncOperationBuffer asyncOperationBuffer
        ) : base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
        {
        }

        protected override IItemisedPreferencesLabel<IImContactPreferenceItem> CreateDefaultValue()
        {
            var preferencesLabel = new ImContactsPreferencesLabel();
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override IItemisedPreferencesLabel<IImContactPreferenceItem> Deserialize(string value)
        {
            // Null is refused here even though the base declares the parameter nullable.
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new ImContactsPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(ImContactsPreferencesLabel value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
