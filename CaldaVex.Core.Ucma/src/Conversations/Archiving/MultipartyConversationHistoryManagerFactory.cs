using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// This class acts as a factory for supplying multiparty conversation history managers.
    /// </summary>
    internal class MultipartyConversationHistoryManagerFactory : IMultipartyConversationHistoryManagerFactory
    {
        /// <summary> The archiver factory. </summary>
        private readonly IMultipartyConversationArchiverFactory archiverFactory;
        /// <summary> The conversation archiver trash can. </summary>
        private readonly IConversationArchiverTrashCan conversationArchiverTrashCan;
        /// <summary> The counter bundle. </summary>
        private readonly PerformanceCounterBundle counterBundle;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="archiverFactory">The conversation archiver factory.</param>
        /// <param name="conversationArchiverTrashCan">The conversation archiver trash can.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        public MultipartyConversationHistoryManagerFactory(
            IMultipartyConversationArchiverFactory archiverFactory,
            IConversationArchiverTrashCan conversationArchiverTrashCan,
            PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull(archiverFactory, nameof(archiverFactory));
            AssertionHelper.NotNull(conversationArchiverTrashCan, nameof(conversationArchiverTrashCan));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));

            this.archiverFactory = archiverFactory;
            this.conversationArchiverTrashCan = conversationArchiverTrashCan;
            this.counterBundle = counterBundle;
        }

        /// <summary>
        /// Creates a multiparty conversation history manager for the specified conversation.
        /// </summary>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <returns>The multiparty conversation history manager for the specified conversation.</returns>
        public IMultipartyConversationHistoryManager CreateMultipartyConversationHistoryManager(
            string conversationId)
        {
            // Unlike the private factories, this one accepts an empty conversation id; only null
            // is rejected.
            AssertionHelper.NotNull(conversationId, nameof(conversationId));
            // Every manager shares the factory's single trash can, so flushes from binned
            // archivers are tracked in one place.
            return new MultipartyConversationHistoryManager(
                archiverFactory.CreateMultipartyConversationArchiver(conversationId),
                conversationArchiverTrashCan,
                conversationId,
                counterBundle);
        }
    }
}
