/*
 * Builds one PrivateConversationHistoryManager per remote user. The constructor keeps the loader
 * factory, archiver factory, trash can, operation monitor and counter bundle, and every manager
 * created here gets those same instances. Each call to CreatePrivateConversationHistoryManager
 * builds the per-user parts: an archiver, a history loader and a missed-conversations loader, each
 * keyed by the remote user ID. It then passes them, with the shared objects, to a new manager.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    ///     Represents a factory for conversation history managers.
    /// </summary>
    internal class PrivateConversationHistoryManagerFactory : IPrivateConversationHistoryManagerFactory
    {
        /// <summary>
        /// One loader factory produces both the regular history loader and the missed-conversations
        /// loader for a user.
        /// </summary>
        private readonly IPrivateConversationHistoryLoaderFactory loaderFactory;
        private readonly IPrivateConversationArchiverFactory archiverFactory;
        /// <summary>
        /// The same trash can instance is handed to every manager this factory creates.
        /// </summary>
        private readonly IConversationArchiverTrashCan conversationArchiverTrashCan;
        private readonly IOperationMonitor operationMonitor;
        private readonly PerformanceCounterBundle counterBundle;

        public PrivateConversationHistoryManagerFactory(
            IPrivateConversationHistoryLoaderFactory loaderFactory, 
            IPrivateConversationArchiverFactory archiverFactory, 
            IConversationArchiverTrashCan conversationArchiverTrashCan, 
            IOperationMonitor operationMonitor,
            PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull(loaderFactory, "loaderFactory");
            AssertionHelper.NotNull(archiverFactory, "archiverFactory");
            AssertionHelper.NotNull(conversationArchiverTrashCan, "conversationArchiverTrashCan");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");

            this.loaderFactory = loaderFactory;
            this.archiverFactory = archiverFactory;
            this.conversationArchiverTrashCan = conversationArchiverTrashCan;
            this.counterBundle = counterBundle;
            this.operationMonitor = operationMonitor;
        }

        /// <inheritdoc/>
        public IPrivateConversationHistoryManager CreatePrivateConversationHistoryManager(
            string remoteUserId, 
            IDependencyResolver<string> remoteUserDisplayNameDependencyResolver)
        {
            // Only null is checked here, so an empty remote user ID reaches the archiver and
            // loader factories unchanged.
            AssertionHelper.NotNull(remoteUserId, "remoteUserId");
            AssertionHelper.NotNull(remoteUserDisplayNameDependencyResolver, "remoteUserDisplayNameDependencyResolver");

            // The display-name resolver goes only to the archiver; both loaders receive just the
            // remote user ID.
            var archiver = this.archiverFactory.CreatePrivateConversationArchiver(
                remoteUserId, 
                remoteUserDisplayNameDependencyResolver);

            var historyLoader = this.loaderFactory.CreatePrivateConversationHistoryLoader(remoteUserId);
            var missedConversationsLoader = this.loaderFactory.CreateMissedConversationHistoryLoader(remoteUserId);

            // The argument order follows the manager's constructor: the per-user archiver and
            // loaders come first, then the shared trash can, the remote user ID, the counter
            // bundle and the monitor.
            return new PrivateConversationHistoryManager(
                archiver, 
                historyLoader, 
                missedConversationsLoader, 
                this.conversationArchiverTrashCan, 
                remoteUserId, 
                this.counterBundle,
                this.operationMonitor);
        }
    }
}
