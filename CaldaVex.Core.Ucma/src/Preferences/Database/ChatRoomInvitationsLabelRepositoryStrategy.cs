/*
 * Connects the invitations label to the shared strategy, whose buffered get and set operations
 * track sequence IDs under the label name and call back here. A remote miss returns
 * CreateDefaultValue, every other loaded string goes through Deserialize, and SetAsync passes its
 * value, checked to be an InvitationsPreferencesLabel, to Serialize before the remote write and
 * the local copy.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class ChatRoomInvitationsLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<IItemisedPreferencesLabel<IInvitationPreferenceItem>, InvitationsPreferencesLabel>
    {
        /// <summary>
        /// Keys the sequence ID and both repositories, so changing it leaves entries stored under
        /// the old value unread.
        /// </summary>
        private const string LabelName = "kedzie.Invitations";

        public ChatRoomInvitationsLabelRepositoryStrategy
        (
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            ISequenceIdManager sequenceIdManager,
            string endpointId,
            ISimpleAsyncOperationBuffer asyncOperationBuffer
        ) : base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
        {
        }

        protected override IItemisedPreferencesLabel<IInvitationPreferenceItem> CreateDefaultValue()
        {
            var preferencesLabel = new InvitationsPreferencesLabel();
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override IItemisedPreferencesLabel<IInvitationPreferenceItem> Deserialize(string value)
        {
            // The base declares this parameter as possibly null, but null is refused here rather
            // than loaded.
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new InvitationsPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(InvitationsPreferencesLabel value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
