namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
    using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
    using CaldaVex.Core.Infrastructure.Exchange.Runtime;

    /// <summary>
    /// A base class for the conversation archiver.
    /// </summary>
    internal abstract class AbstractConversationArchiver<TConversationArchiverStateProvider> : IConversationArchiver 
        where TConversationArchiverStateProvider : IConversationArchiverStateProvider
    {
        #region Construction

        /// <summary>
        /// Every dependency is required and is checked for null here. The state-provider type is
        /// generic so that subclasses can reach members beyond the interface.
        /// </summary>
        protected AbstractConversationArchiver(
            TConversationArchiverStateProvider stateProvider,
            IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver,
            IConversationParticipantsInformationManager participantsInfoManager,
            IScheduledTaskTimer scheduledTaskTimer,
            ISimpleAsyncOperationBuffer archiveAsyncOperationBuffer,
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            IExtendedConversationFormatter conversationXmlFormatter,
            IConversationFormatter conversationHtmlFormatter,
            IConversationFormatter conversationSnippetFormatter,
            IConversationIndexUtilities conversationIndexUtilities,
            PerformanceCounterBundle counterBundle,
            IOperationMonitor operationMonitor)
        {
            // Validate our parameters
            AssertionHelper.NotNull(stateProvider, "stateProvider");
            AssertionHelper.NotNull(localUserEmailResolver, "localUserEmailResolver");
            AssertionHelper.NotNull(participantsInfoManager, "participantsInfoManager");
            AssertionHelper.NotNull(scheduledTaskTimer, "scheduledTaskTimer");
            AssertionHelper.NotNull(archiveAsyncOperationBuffer, "archiveAsyncOperationBuffer");
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNull(conversationXmlFormatter, "conversationXmlFormatter");
            AssertionHelper.NotNull(conversationHtmlFormatter, "conversationHtmlFormatter");
            AssertionHelper.NotNull(conversationSnippetFormatter, "conversationSnippetFormatter");
            AssertionHelper.NotNull(conversationIndexUtilities, "conversationIndexUtilities");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");

            //  Set the value of our properties
            this.StateProvider = stateProvider;
            this.LocalUserEmailResolver = localUserEmailResolver;
            this.ParticipantsInfoManager = participantsInfoManager;
            this.ArchiverTaskTimer = scheduledTaskTimer;
            this.ArchiveAsyncOperationBuffer = archiveAsyncOperationBuffer;
            this.ExchangeServicesCoordinator = exchangeServicesCoordinator;
            this.ConversationXmlFormatter = conversationXmlFormatter;
            this.ConversationHtmlFormatter = conversationHtmlFormatter;
            this.ConversationSnippetFormatter = conversationSnippetFormatter;
            this.ConversationIndexUtilities = conversationIndexUtilities;
            this.CounterBundle = counterBundle;
            this.OperationMonitor = operationMonitor;
        }
        #endregion

        #region Properties

        /// <summary>Gets the value of <typeparamref name="TConversationArchiverStateProvider"/>.</summary>
        protected TConversationArchiverStateProvider StateProvider { get; }

        /// <summary>Gets the value of <see cref="ISimpleAsyncOperationBuffer"/>.</summary>
        protected ISimpleAsyncOperationBuffer ArchiveAsyncOperationBuffer { get; }

        /// <summary>Gets the value of <see cref="IDependencyResolver{T}"/>.</summary>
        protected IDependencyResolver<IEmailAddressResolutionResult> LocalUserEmailResolver { get; }

        /// <summary>Gets the value of <see cref="IConversationParticipantsInformationManager"/>.</summary>
        protected IConversationParticipantsInformationManager ParticipantsInfoManager { get; }

        /// <summary>Gets the value of <see cref="IScheduledTaskTimer"/>.</summary>
        protected IScheduledTaskTimer ArchiverTaskTimer { get; }

        /// <summary>Gets the value of <see cref="IExchangeServicesCoordinator"/>.</summary>
        protected IExchangeServicesCoordinator ExchangeServicesCoordinator { get; }

        /// <summary>Gets the value of <see cref="IExtendedConversationFormatter"/>.</summary>
        protected IExtendedConversationFormatter ConversationXmlFormatter { get; }

        /// <summary>Gets the value of <see cref="IConversationFormatter"/>.</summary>
        protected IConversationFormatter ConversationHtmlFormatter { get; }

        /// <summary>Gets the value of <see cref="IConversationFormatter"/>.</summary>
        protected IConversationFormatter ConversationSnippetFormatter { get; }

        /// <summary>Gets the value of <see cref="IConversationIndexUtilities"/>.</summary>
        protected IConversationIndexUtilities ConversationIndexUtilities { get; }

        /// <summary>Gets the value of <see cref="IOperationMonitor"/>.</summary>
        protected IOperationMonitor OperationMonitor { get; }

        /// <summary>Gets the value of <see cref="PerformanceCounterBundle"/>.</summary>
        protected PerformanceCounterBundle CounterBundle { get; }

        #endregion

        #region IConversationArchiver interface

        /// <summary>
        /// Sets all messages in the state to not missed.
        /// </summary>
        public void SetAllMessagesAsNotMissed()
        {
            this.StateProvider.SetAllMessagesAsNotMissed();
        }

        /// <summary>
        /// Sets all new messages in the state to missed.
        /// </summary>
        public void SetNewMessagesAsMissed()
        {
            this.StateProvider.SetNewMessagesAsMissed();
        }

        /// <summary>
        /// Cleans up the archiver and any resources it's using.
        /// </summary>
        public void Dispose()
        {
            // The timer is disposed first, so no new archive run can be scheduled while the
            // pending buffered operations are cancelled.
            this.ArchiverTaskTimer.Dispose();
            this.ArchiveAsyncOperationBuffer.CancelAll(true);
        }

        /// <summary>
        /// Archives the given message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void ArchiveMessage(IMessage message)
        {
            // Validate our parameters
            AssertionHelper.NotNull(message, "message");

            // The value logged as the user is the state provider's ConversationId.
            Logger.Verbose("Archiving message with user '{0}' and scheduling archive task.", this.StateProvider.ConversationId);

            // The message must be in the state before scheduling, so the timed task finds it when
            // it runs. Repeated calls add more messages, and each call schedules again.
            this.StateProvider.AddMessage(message);
            this.ArchiverTaskTimer.Schedule();
        }

        /// <summary>
        /// Forces all data to be written to the mailbox immediately.
        /// </summary>
        /// <returns>A task for the operation.</returns>
        public virtual Task FlushAsync()
        {
            // The base class writes nothing here and returns a completed task. Subclasses override
            // this to flush immediately.
            return Task.CompletedTask;
        }
        #endregion
    }
}
