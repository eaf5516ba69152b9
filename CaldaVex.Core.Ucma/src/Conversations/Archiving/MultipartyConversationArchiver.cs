/*
 * Archives a multiparty conversation by turning each flush into an archive operation queued on
 * this archiver's operation buffer. A flush is triggered either by the scheduled task timer, which
 * reschedules itself when archiving fails, or by an explicit FlushAsync, which only logs a
 * failure. Participants and conference properties are written into the state provider, and that
 * same object is handed to every archive operation.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Threading.Tasks;
    using Common.Concurrency.Tap;
    using Common.Logging;
    using Common.Monitoring;
    using Common.Runtime;
    using Common.Scheduling.Tasks;
    using Common.Utilities;
    using Infrastructure.Exchange.EmailAddress;
    using Infrastructure.Exchange.MailboxServices;
    using Infrastructure.Exchange.Runtime;

    /// <summary>
    /// Class that provides functionality for archiving a multiparty conversation.
    /// </summary>
    internal sealed class MultipartyConversationArchiver : AbstractConversationArchiver<IMultipartyConversationArchiverStateProvider>, IMultipartyConversationArchiver
    {
            #region fields

        /// <summary>
        /// Passed unchanged to every archive operation created by QueueArchiveOperationAsync.
        /// </summary>
        private readonly IMultipartyConversationSubjectFormatter conversationSubjectFormatter;

        #endregion



        #region construction

        /// <summary>
        /// Initialises a new <see cref="MultipartyConversationArchiver"/> class.
        /// </summary>
        public MultipartyConversationArchiver(IMultipartyConversationArchiverStateProvider stateProvider, IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver, IConversationParticipantsInformationManager participantsInfoManager, IScheduledTaskTimer scheduledTaskTimer, ISimpleAsyncOperationBuffer archiveAsyncOperationBuffer, IExchangeServicesCoordinator exchangeServicesCoordinator, IExtendedConversationFormatter conversationXmlFormatter, IConversationFormatter conversationHtmlFormatter, IConversationFormatter conversationSnippetFormatter, IConversationIndexUtilities conversationIndexUtilities, IMultipartyConversationSubjectFormatter conversationSubjectFormatter, PerformanceCounterBundle counterBundle, IOperationMonitor operationMonitor)
            : base(stateProvider, localUserEmailResolver, participantsInfoManager, scheduledTaskTimer, archiveAsyncOperationBuffer, exchangeServicesCoordinator, conversationXmlFormatter, conversationHtmlFormatter, conversationSnippetFormatter, conversationIndexUtilities, counterBundle, operationMonitor)
        {
            AssertionHelper.NotNull(conversationSubjectFormatter, "conversationSubjectFormatter");

            this.conversationSubjectFormatter = conversationSubjectFormatter;
            // Binds the timer to QueueArchiveOperation. The task name carries the conversation ID
            // so that timer logs identify the conversation.
            this.ArchiverTaskTimer.SetTask(new SchedulableActionTask("Archive Conversation with '" + stateProvider.ConversationId + "'", this.QueueArchiveOperation));
        }

        #endregion



        #region methods
        /// <summary>
        /// Awaits the queued operation and swallows any exception after logging it. Callers
        /// therefore never see a failed flush, and unlike the timer path, no retry is scheduled.
        /// </summary>
        public override async Task FlushAsync()
        {
            Logger.Verbose("Flushing archived conversation with '{0}'", this.StateProvider.ConversationId);

            try
            {
                await this.QueueArchiveOperationAsync();
                Logger.Verbose("Successfully flushed archive for conversation '{0}'.", this.StateProvider.ConversationId);
            }
            catch (Exception e)
            {
                Logger.Error("Failed to flush archive for conversation '{0}', see exception for details.", e, this.StateProvider.ConversationId);
            }
        }

        /// <summary>
        /// Only the ID is required; the display name is passed on unchecked and may be null or
        /// empty.
        /// </summary>
        public void AddOrUpdateParticipant(string participantId, string participantDisplayName)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            this.StateProvider.AddRemoteParticipant(participantId, participantDisplayName);
        }

        /// <summary>
        /// Neither value is validated, so passing null replaces a previous URI or subject with
        /// null.
        /// </summary>
        public void UpdateConversationProperties(string conferenceUri, string subject)
        {
            this.StateProvider.ConferenceUri = conferenceUri;
            this.StateProvider.CustomSubject = subject;
        }

        /// <summary>
        /// async void so it can serve as the timer task's callback. Every exception is caught here,
        /// because an exception escaping an async void method cannot be caught by its caller.
        /// </summary>
        private async void QueueArchiveOperation()
        {
            Logger.Verbose("Queueing archive task for conversation '{0}' as scheduled flush has been triggered.", this.StateProvider.ConversationId);

            try
            {
                await this.QueueArchiveOperationAsync();
            }
            catch (Exception e)
            {
                Logger.Warn("Rescheduling archiving of conversation '{0}' as archiving failed, see exception for details.", e, this.StateProvider.ConversationId);
                // Asks the timer to run this callback again, so each failed timer run leads to
                // another scheduled attempt.
                this.ArchiverTaskTimer.Schedule();
            }
        }

        /// <summary>
        /// Builds a new operation on every call from the state provider and this archiver's
        /// dependencies. Failures surface through the awaited EnqueueAsync task to both callers
        /// above.
        /// </summary>
        private async Task QueueArchiveOperationAsync()
        {
            await this.ArchiveAsyncOperationBuffer.EnqueueAsync(new ArchiveMultipartyConversationAsyncOperation(this.StateProvider, this.LocalUserEmailResolver, this.ParticipantsInfoManager, this.ExchangeServicesCoordinator, this.ConversationXmlFormatter, this.ConversationHtmlFormatter, this.ConversationSnippetFormatter, this.ConversationIndexUtilities, this.conversationSubjectFormatter, this.OperationMonitor, this.CounterBundle));
        }

        #endregion
    }
}
