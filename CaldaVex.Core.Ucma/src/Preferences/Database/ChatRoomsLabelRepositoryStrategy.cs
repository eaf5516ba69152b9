/*
 * Binds the chat room label to the shared repository strategy. The base runs all gets and sets
 * through the operation buffer, uses the local copy once a sequence ID exists for the label, and
 * otherwise fetches remotely and caches locally. These overrides only turn text into a
 * ChatRoomPreferencesLabel and back, with the empty string standing for a label never stored
 * remotely.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class ChatRoomsLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<IItemisedPreferencesLabel<IChatRoomPreferenceItem>, ChatRoomPreferencesLabel>
    {
        private const string LabelName = "kedzie.GroupChannels";

        public ChatRoomsLabelRepositoryStrategy
        (
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            ISequenceIdManager sequenceIdManager,
            string endpointId,
            ISimpleAsyncOperationBuffer asyncOperationBuffer
        ) : base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
        {
        }

        protected override IItemisedPreferencesLabel<IChatRoomPreferenceItem> CreateDefaultValue()
        {
            var preferencesLabel = new ChatRoomPreferencesLabel();
            // Used when the remote repository returns no state for the label.
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override IItemisedPreferencesLabel<IChatRoomPreferenceItem> Deserialize(string value)
        {
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new ChatRoomPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(ChatRoomPreferencesLabel value)
        {
            // The base writes this output remotely first, then locally after recording the new
            // sequence ID.
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
