/*
 * Returns a new throwing history loader for both recent and missed history, after rejecting a null
 * or empty remote user ID. The two methods differ only in name.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using Common.Runtime;

    internal sealed class DisabledPrivateConversationHistoryLoaderFactory : IPrivateConversationHistoryLoaderFactory
    {
        #region interface implementations

        public IPrivateConversationHistoryLoader CreatePrivateConversationHistoryLoader(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

            return new DisabledPrivateConversationHistoryLoader();
        }

        /// <summary>
        /// Same loader type as the private case, so missed-history requests fail in the same way.
        /// </summary>
        public IPrivateConversationHistoryLoader CreateMissedConversationHistoryLoader(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

            return new DisabledPrivateConversationHistoryLoader();
        }

        #endregion
    }
}
