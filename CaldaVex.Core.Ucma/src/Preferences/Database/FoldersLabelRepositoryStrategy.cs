/*
 * Fits the folders label into the shared strategy, which runs gets and sets one at a time on the
 * operation buffer. On a get, the local copy is used when the sequence ID manager knows the label
 * and no refresh is forced. Otherwise the remote state is fetched, its sequence ID recorded and
 * its text cached locally, and these overrides turn that text into a FoldersPreferencesLabel.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class FoldersLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<IItemisedPreferencesLabel<IFolderPreferenceItem>, FoldersPreferencesLabel>
    {
        /// <summary>
        /// Changing this key would point the sequence ID, local and remote lookups at different
        /// entries.
        /// </summary>
        private const string LabelName = "kedzie.Folders";

        public FoldersLabelRepositoryStrategy
        (
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            ISequenceIdManager sequenceIdManager,
            string endpointId,
            ISimpleAsyncOperationBuffer asyncOperationBuffer
        ) : base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
        {
        }

        protected override IItemisedPreferencesLabel<IFolderPreferenceItem> CreateDefaultValue()
        {
            var preferencesLabel = new FoldersPreferencesLabel();
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override IItemisedPreferencesLabel<IFolderPreferenceItem> Deserialize(string value)
        {
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new FoldersPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(FoldersPreferencesLabel value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
