/*
 * Wraps a read of a private conversation's pending messages as an operation that can be queued
 * like the archive operations. It completes synchronously with the state provider's message
 * sequence as it stands when the operation runs.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Collections.Generic;
    using System.Linq;
    using Collaboration.Model.Messages;
    using Common.Concurrency.Tap;
    using Common.Logging;
    using Common.Runtime;
    using Common.Utilities;

    /// <summary>
    /// Represents an operation that gets the unarchived messages of a conversation.
    /// </summary>
    internal sealed class GetUnarchivedMessagesAsyncOperation : AbstractAsyncOperation<IEnumerable<IMessage>>
    {
        #region fields

        private readonly IPrivateConversationArchiverStateProvider stateProvider;

        #endregion



        #region construction

        public GetUnarchivedMessagesAsyncOperation(IPrivateConversationArchiverStateProvider stateProvider)
        {
            AssertionHelper.NotNull(stateProvider, "stateProvider");

            this.stateProvider = stateProvider;
        }

        #endregion



        #region methods

        /// <summary>
        /// Count() walks the sequence for the log line; if the sequence is produced lazily, whoever
        /// consumes the result walks it again.
        /// </summary>
        protected override void DoProcess()
        {
            Logger.Verbose("Getting the unarchived messages of conversation '{0}'.", this.stateProvider.RemoteUserId);

            IEnumerable<IMessage> messages = this.stateProvider.GetMessages();

            Logger.Verbose("Found '{0}' unarchived messages of conversation '{1}'.", messages.Count(), this.stateProvider.RemoteUserId);

            // The sequence object obtained above is passed on as the result.
            this.CompleteWithResult(messages);
        }

        #endregion
    }
}
