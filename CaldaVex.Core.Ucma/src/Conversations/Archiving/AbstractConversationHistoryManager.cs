/*
 * Base for per-conversation history managers that forward archiving calls to a conversation
 * archiver of type TArchiver and count archived messages. Dispose runs its work once and, when
 * called through Dispose(), gives the archiver to the trash can under the conversation id.
 */
using System;

using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal abstract class AbstractConversationHistoryManager<TArchiver> : IConversationHistoryManager, IDisposable where TArchiver : IConversationArchiver
    {
        /// <summary>
        /// Set once by the first Dispose call; ArchiveMessage checks it through AssertNotDisposed.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("AbstractConversationHistoryManager");

        protected AbstractConversationHistoryManager(TArchiver conversationArchiver, IConversationArchiverTrashCan conversationArchiverTrashCan, string conversationId, PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull<object>(conversationArchiver, "conversationArchiver");
            AssertionHelper.NotNull(conversationArchiverTrashCan, "conversationArchiverTrashCan");
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            ConversationArchiver = conversationArchiver;
            this.ConversationArchiverTrashCan = conversationArchiverTrashCan;
            ConversationId = conversationId;
            CounterBundle = counterBundle;
        }

        protected TArchiver ConversationArchiver { get; }

        protected IConversationArchiverTrashCan ConversationArchiverTrashCan { get; }

        protected string ConversationId { get; }

        protected PerformanceCounterBundle CounterBundle { get; }

        public void ArchiveMessage(IMessage message)
        {
            AssertionHelper.NotNull(message, "message");
            AssertNotDisposed("ArchiveMessage");
            ConversationArchiver.ArchiveMessage(message);
            // The archived counter is raised only after the archiver call returns, so an exception
            // from that call leaves it unchanged.
            CounterBundle.ConversationHistoryMessagesArchivedCounter.Increment();
        }

        public void SetAllMessagesAsNotMissed()
        {
            ConversationArchiver.SetAllMessagesAsNotMissed();
        }

        public void SetNewMessagesAsMissed()
        {
            ConversationArchiver.SetNewMessagesAsMissed();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Raises through DisposalFlag with a message naming the operation when the manager has
        /// already been disposed.
        /// </summary>
        protected void AssertNotDisposed(string operationName)
        {
            AssertionHelper.NotNullOrEmpty(operationName, "operationName");
            disposalFlag.AssertNotDisposed("Cannot perform the following operation '" + operationName + "' as the conversation history manager has been disposed.");
        }

        protected virtual void Dispose(bool disposing)
        {
            // TrySet succeeds only for the first caller, so repeated Dispose calls return here and
            // bin the archiver only once.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            if (disposing)
            {
                // Only the explicit Dispose path hands the archiver over; with disposing false
                // nothing further happens here.
                ConversationArchiverTrashCan.BinArchiver(ConversationId, ConversationArchiver);
            }
        }
    }
}
