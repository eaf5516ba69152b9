/*
 * Archives a private conversation by queuing archive operations on this archiver's operation
 * buffer, either when the scheduled timer fires or when FlushAsync is called. Requests for
 * not-yet-archived messages also go through that buffer as an operation instead of reading the
 * state provider directly. A timer-driven failure reschedules the timer, whereas a failure during
 * an explicit flush is only logged.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Collaboration.Model.Messages;
    using Common.Concurrency.Tap;
    using Common.Logging;
    using Common.Monitoring;
    using Common.Runtime;
    using Common.Scheduling.Tasks;
    using Common.Utilities;
    using Infrastructure.Exchange;
    using Infrastructure.Exchange.EmailAddress;
    using Infrastructure.Exchange.MailboxServices;
    using Infrastructure.Exchange.Runtime;

    /// <summary>
    /// Class that provides functionality for archiving a private conversation.
    /// </summary>
    internal sealed class PrivateConversationArchiver : AbstractConversationArchiver<IPrivateConversationArchiverStateProvider>, IPrivateConversationArchiver
    {
        #region construction

        /// <summary>
        /// Initialises a new <see cref="PrivateConversationArchiver"/> class.
        /// </summary>
        public PrivateConversationArchiver(IPrivateConversationArchiverStateProvider stateProvider, IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver, IConversationParticipantsInformationManager participantsInfoManager, IScheduledTaskTimer scheduledTaskTimer, ISimpleAsyncOperationBuffer archiveAsyncOperationBuffer, IExchangeServicesCoordinator exchangeServicesCoordinator, IExtendedConversationFormatter conversationXmlFormatter, IConversationFormatter conversationHtmlFormatter, IConversationFormatter conversationSnippetFormatter, IConversationIndexUtilities conversationIndexUtilities, PerformanceCounterBundle counterBundle, IOperationMonitor operationMonitor)
            : base(stateProvider, localUserEmailResolver, participantsInfoManager, scheduledTaskTimer, archiveAsyncOperationBuffer, exchangeServicesCoordinator, conversationXmlFormatter, conversationHtmlFormatter, conversationSnippetFormatter, conversationIndexUtilities, counterBundle, operationMonitor)
        {
            // The timer task is named after the conversation ID so that its log entries can be
            // traced to this conversation.
            this.ArchiverTaskTimer.SetTask(new SchedulableActionTask("Archive Conversation '" + stateProvider.ConversationId + "'", this.QueueArchiveOperation));
        }

        #endregion



        #region methods

        /// <summary>
        /// The result reflects the state provider at the moment the buffer runs the operation, not
        /// at the moment of this call.
        /// </summary>
        public async Task<IEnumerable<IMessage>> GetUnarchivedMessagesAsync()
        {
            return await this.ArchiveAsyncOperationBuffer.EnqueueAsync(new GetUnarchivedMessagesAsyncOperation(this.StateProvider));
        }

        /// <summary>
        /// Exceptions from the queued operation are logged and swallowed, so callers do not see
        /// archive failures and no retry is scheduled.
        /// </summary>
        public override async Task FlushAsync()
        {
            Logger.Verbose("Flushing archived conversation '{0}'", this.StateProvider.ConversationId);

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
        /// async void so it can act as the timer callback. Every exception is caught, because none
        /// can escape an async void method to a caller.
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
                // A failure asks the timer to run this callback again, so each failed timer run
                // schedules another.
                this.ArchiverTaskTimer.Schedule();
            }
        }

        /// <summary>
        /// Builds a new operation per call from the state provider and the base-class dependencies;
        /// unlike the multiparty version, it takes no subject formatter.
        /// </summary>
        private async Task QueueArchiveOperationAsync()
        {
            await this.ArchiveAsyncOperationBuffer.EnqueueAsync(new ArchivePrivateConversationAsyncOperation(this.StateProvider, this.LocalUserEmailResolver, this.ParticipantsInfoManager, this.ExchangeServicesCoordinator, this.ConversationXmlFormatter, this.ConversationHtmlFormatter, this.ConversationSnippetFormatter, this.ConversationIndexUtilities, this.OperationMonitor, this.CounterBundle));
        }

        #endregion
    }
}
