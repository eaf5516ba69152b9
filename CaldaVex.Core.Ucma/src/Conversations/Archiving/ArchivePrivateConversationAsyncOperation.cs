/*
 * Archives one batch of pending private instant messages into the user's Exchange mailbox. It
 * flushes the messages from the state provider and waits for the local user's email address to
 * resolve. It then initializes the Exchange coordinator and resolves both participants. It looks
 * up the previously archived item through LastArchivedItemId so it can extend that thread. Regular
 * messages are stored as a conversation history item and missed messages as a separate missed
 * conversation item, and LastArchivedItemId is updated after each store. An empty batch or a
 * failed email resolution completes with a null result, while an exception hands the messages back
 * through Revert and completes with that exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Each run handles one flushed batch, and the result passed to CompleteWithResult is null on
    /// every exit, so callers learn the outcome only from success or exception completion.
    /// </summary>
    internal sealed class ArchivePrivateConversationAsyncOperation : AbstractAsyncOperation<object>
    {
        /// <summary>
        /// Supplies the pending messages, the conversation and user IDs, and LastArchivedItemId,
        /// which this operation both reads and writes to chain successive archived items into one
        /// thread.
        /// </summary>
        private readonly IPrivateConversationArchiverStateProvider stateProvider;
        private readonly IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver;
        private readonly IConversationParticipantsInformationManager participantsInfoManager;
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        /// <summary>
        /// Unlike the HTML and snippet formatters, the XML formatter also receives the previously
        /// archived XML, so the stored XML can carry earlier content forward.
        /// </summary>
        private readonly IExtendedConversationFormatter conversationXmlFormatter;
        private readonly IConversationFormatter conversationHtmlFormatter;
        private readonly IConversationFormatter conversationSnippetFormatter;
        private readonly IConversationIndexUtilities conversationIndexUtilities;
        /// <summary>
        /// Wraps each Exchange store call below.
        /// </summary>
        private readonly IOperationMonitor operationMonitor;
        /// <summary>
        /// Counters are incremented for created items and for lookups of existing items.
        /// </summary>
        private readonly PerformanceCounterBundle counterBundle;
        public ArchivePrivateConversationAsyncOperation(IPrivateConversationArchiverStateProvider stateProvider, IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver,
            IConversationParticipantsInformationManager participantsInfoManager, IExchangeServicesCoordinator exchangeServicesCoordinator, IExtendedConversationFormatter conversationXmlFormatter,
            IConversationFormatter conversationHtmlFormatter, IConversationFormatter conversationSnippetFormatter, IConversationIndexUtilities conversationIndexUtilities,
            IOperationMonitor operationMonitor, PerformanceCounterBundle counterBundle)
        {
            // Every dependency is required, so a missing one fails at construction rather than
            // midway through archiving.
            AssertionHelper.NotNull(stateProvider, "stateProvider");
            AssertionHelper.NotNull(localUserEmailResolver, "localUserEmailResolver");
            AssertionHelper.NotNull(participantsInfoManager, "participantsInfoManager");
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNull(conversationXmlFormatter, "conversationXmlFormatter");
            AssertionHelper.NotNull(conversationHtmlFormatter, "conversationHtmlFormatter");
            AssertionHelper.NotNull(conversationSnippetFormatter, "conversationSnippetFormatter");
            AssertionHelper.NotNull(conversationIndexUtilities, "conversationIndexUtilities");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            this.stateProvider = stateProvider;
            this.localUserEmailResolver = localUserEmailResolver;
            this.participantsInfoManager = participantsInfoManager;
            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.conversationXmlFormatter = conversationXmlFormatter;
            this.conversationHtmlFormatter = conversationHtmlFormatter;
            this.conversationSnippetFormatter = conversationSnippetFormatter;
            this.conversationIndexUtilities = conversationIndexUtilities;
            this.operationMonitor = operationMonitor;
            this.counterBundle = counterBundle;
        }

        /// <summary>
        /// Runs the whole archive sequence. The first awaited step that fails inside the try block
        /// sends control to the catch, which returns unstored messages to the state provider.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed")]
        protected override async void DoProcess()
        {
            #region Check Messages
            // Flushing takes the pending messages out of the state provider, so the paths below
            // that do not store them must hand them back through Revert.
            ArchivableMessages archivableMessages = stateProvider.FlushMessages();
            // Local list copies fix the counts used in the log messages and let the regular list
            // be cleared after it has been stored.
            List<Collaboration.Model.Messages.IMessage> messages = archivableMessages.Messages.ToList();
            List<Collaboration.Model.Messages.IMessage> missedMessages = archivableMessages.MissedMessages.ToList();
            // The operation stops only when both lists are empty. A batch with just missed
            // messages still continues.
            if (messages.Count == 0 && missedMessages.Count == 0)
            {
                Logger.Verbose("Completing archiving of conversation '{0}' immediately as there are no messages to archive.", this.stateProvider.RemoteUserId);
                CompleteWithResult(null);
                return;
            }
            #endregion
            #region Check Local Email
            // Waits for the local user's email resolution before touching Exchange. A failed
            // resolution ends the operation without an exception, after returning the flushed
            // messages to the cache.
            await this.localUserEmailResolver.Promise;
            // Only a FailedEmailAddressResolutionResult stops the run here. Any other dependency
            // value lets archiving proceed.
            FailedEmailAddressResolutionResult failureResult = this.localUserEmailResolver.Dependency as FailedEmailAddressResolutionResult;
            if (failureResult != null)
            {
                Logger.Warn("Failed to archive private instant messaging conversation '{0}' for local user '{1}' as the local user email could not be resolved due to '{2}'.",
                    this.stateProvider.ConversationId, this.stateProvider.LocalUserId, failureResult);
                // The regular and missed messages go back to the state provider so that a later
                // run can retry them.
                this.stateProvider.Revert(messages, archivableMessages.MissedMessages);
                CompleteWithResult(null);
                return;
            }
            #endregion
            try
            {
                #region Initialize Exchange Services Coordinator
                Logger.Verbose("Archiving {0} messages and {1} missed messages in conversation '{2}' by attempting to initialize Exchange Services Coordinator '{3}'.",
                    messages.Count, missedMessages.Count, this.stateProvider.ConversationId, this.exchangeServicesCoordinator);
                // The coordinator is initialized before any Exchange lookup or store call below.
                await this.exchangeServicesCoordinator.InitializeAsync();
                #endregion
                #region Get messages and participants information
                Logger.Verbose("Continuing archiving of {0} messages and {1} missed messages in conversation '{2}' by resolving participants details.",
                    messages.Count, missedMessages.Count, this.stateProvider.ConversationId);
                string remoteUserId = this.stateProvider.RemoteUserId;
                string localUserId = this.stateProvider.LocalUserId;
                UserInfo localUserInfo = await this.participantsInfoManager.GetLocalUserInfoAsync();
                IReadOnlyDictionary<string, UserInfo> remoteUserInfo = await this.participantsInfoManager.GetRemoteUserInfoAsync(remoteUserId.ToEnumerable());
                // The result is indexed by the remote ID. If that ID has no entry, the lookup
                // fails, and the catch block reverts the batch.
                UserInfo remoteUserParticipantInfo = remoteUserInfo[remoteUserId];
                #endregion
                #region Get existing conversation ID
                string remoteUserEmailAddress = remoteUserParticipantInfo.EmailAddress;
                string remoteUserDisplayName = remoteUserParticipantInfo.DisplayName;
                string localUserEmailAddress = localUserInfo.EmailAddress;
                string localUserDisplayName = localUserInfo.DisplayName;
                Logger.Verbose("Continuing archiving of {0} messages and {1} missed messages in conversation '{2}' by getting existing conversation thread for remote user with email '{3}' and display name '{4}'",
                    messages.Count, missedMessages.Count, this.stateProvider.ConversationId, remoteUserEmailAddress, remoteUserDisplayName);
                // The keys ignore case. If the remote and local IDs differ only by case, or are
                // equal, the second Add throws, and the batch is reverted.
                var participants = new Dictionary<string, UserInfo>(StringComparer.OrdinalIgnoreCase)
                {
                    {
                        remoteUserId, remoteUserParticipantInfo
                    },
                    {
                        localUserId, localUserInfo
                    }
                };
                // This stays null unless the existing item has a valid index, so a fresh thread
                // never inherits old XML.
                string existingConversationXml = null;
                // A null result here means there is no prior item, the lookup found nothing, or
                // the lookup failed in an expected way.
                ConversationHistoryItem existingConversationItem = await TryGetExistingConversationItemAsync();
                IEnumerable<byte> conversationIndex;
                if (existingConversationItem != null)
                {
                    IEnumerable<byte> existingConversationIndex = existingConversationItem.ConversationIndex;
                    // A missing or invalid index is handled like having no item: the code starts a
                    // new index and uses no previous XML. Only a valid index is extended and has
                    // its XML reused.
                    if (existingConversationIndex == null || !this.conversationIndexUtilities.IsConversationIndexValid(existingConversationIndex))
                    {
                        Logger.Verbose("Continuing archiving of {0} messages and {1} missed messages in conversation '{2}' by storing conversation item with a fresh conversation thread as the existing archived conversation does not have a valid conversation index.",
                            messages.Count, missedMessages.Count, this.stateProvider.ConversationId);
                        conversationIndex = this.conversationIndexUtilities.CreateConversationIndex();
                    }
                    else
                    {
                        Logger.Verbose(
                            "Continuing archiving of {0} messages and {1} missed messages in conversation '{2}' by storing conversation item using the existing conversation item properties to extend the thread conversation.",
                            messages.Count, missedMessages.Count, this.stateProvider.ConversationId);
                        conversationIndex = this.conversationIndexUtilities.CreateDerivedConversationIndex(existingConversationIndex);
                        existingConversationXml = existingConversationItem.ConversationXml;
                    }
                }
                else
                {
                    Logger.Verbose(
                        "Continuing archiving of {0} messages and {1} missed messages in conversation '{2}' by storing conversation item with a fresh conversation thread as there is no existing archived conversation.",
                        messages.Count, missedMessages.Count, this.stateProvider.ConversationId);
                    conversationIndex = this.conversationIndexUtilities.CreateConversationIndex();
                }
                // The remote user is the sender, and both participants are listed as recipients.
                EmailAddressDetails fromAddress = new EmailAddressDetails(remoteUserEmailAddress, remoteUserDisplayName);
                EmailAddressDetails localUserAddress = new EmailAddressDetails(localUserEmailAddress, localUserDisplayName);
                List<EmailAddressDetails> toAddresses = new List<EmailAddressDetails>
                {
                    fromAddress, 
                    localUserAddress
                };
                #endregion
                // Records whether a regular item was stored, so that the missed item gets a
                // further derived index instead of reusing the same one.
                bool anyMessages = false;
                #region Store Conversation in Exchange
                if (messages.Any())
                {
                    #region Format messages
                    string conversationXml = this.conversationXmlFormatter.Format(messages, participants, existingConversationXml);
                    string conversationHtml = this.conversationHtmlFormatter.Format(messages, participants);
                    string conversationSnippet = this.conversationSnippetFormatter.Format(messages, participants);
                    // The subject is built from the remote user's display name.
                    string subject = "Conversation with " + remoteUserDisplayName;
                    #endregion
                    #region Store Item
                    ConversationHistoryItem conversationItem = new ConversationHistoryItem(toAddresses, fromAddress, subject, conversationHtml, conversationIndex, conversationXml, false,
                        conversationSnippet, remoteUserId.ToEnumerable(), ArchivedConversationType.Private, null);
                    // The counter is incremented before the store is awaited, so it also counts
                    // attempts that then fail.
                    this.counterBundle.ConversationHistoryItemsCreatedCounter.Increment();
                    string itemId = await operationMonitor.ExecuteAsync<ConversationHistoryItem, string>(async item => await this.exchangeServicesCoordinator.StoreConversationHistoryItemAsync(item), conversationItem);
                    // The new item ID is saved at once, so the next run's lookup continues from
                    // this item even if the missed-message step below fails.
                    this.stateProvider.LastArchivedItemId = itemId;
                    anyMessages = true;
                    // The missed item's XML is built on top of the XML that was just stored, not
                    // on the older archived XML.
                    existingConversationXml = conversationXml;
                    Logger.Info("Successfully archived {0} messages in conversation '{1}' with item ID '{2}'.", messages.Count, this.stateProvider.ConversationId, itemId);
                    #endregion
                }
                #endregion
                #region Store Missed Messages Conversation
                // Clearing the regular messages after they are stored means a failure in the
                // missed-message step reverts only the missed messages, not messages already in
                // Exchange.
                messages.Clear();
                if (missedMessages.Any())
                {
                    #region Extend conversation index if necessary
                    // For example, with an existing index I, the regular item uses derived index
                    // I1 and the missed item is derived again from I1. With no regular messages,
                    // the missed item uses I1 itself.
                    if (anyMessages)
                    {
                        conversationIndex = this.conversationIndexUtilities.CreateDerivedConversationIndex(conversationIndex);
                    }
                    Logger.Verbose(
                        "Continuing archiving of {0} missed messages in conversation '{1}' by storing a missed conversation history item containing {0} missed messages.",
                        missedMessages.Count, this.stateProvider.ConversationId);
                    #endregion
                    #region Format messages
                    string conversationXml = this.conversationXmlFormatter.Format(missedMessages, participants, existingConversationXml);
                    string conversationHtml = this.conversationHtmlFormatter.Format(missedMessages, participants);
                    string conversationSnippet = this.conversationSnippetFormatter.Format(missedMessages, participants);
                    string subject = "Missed conversation with " + remoteUserDisplayName;
                    #endregion
                    #region Store Item
                    MissedConversationItem missedConversationItem = new MissedConversationItem(toAddresses, fromAddress, subject, conversationHtml, conversationIndex, conversationXml,
                        false, conversationSnippet, remoteUserId.ToEnumerable(), ArchivedConversationType.Private);
                    // As above, the counter counts store attempts, including ones that later fail.
                    this.counterBundle.MissedConversationItemsCreatedCounter.Increment();
                    string itemId = await operationMonitor.ExecuteAsync<MissedConversationItem, string>(async converationItem => await this.exchangeServicesCoordinator.StoreMissedConversationItemAsync(converationItem), missedConversationItem);
                    // When both items are stored, LastArchivedItemId ends up pointing at the
                    // missed item, so the next thread extension starts from that item.
                    this.stateProvider.LastArchivedItemId = itemId;
                    Logger.Info("Successfully archived {0} missed messages in conversation '{1}' with item ID '{2}'.", missedMessages.Count, this.stateProvider.ConversationId, itemId);
                    #endregion
                }
                #endregion
                CompleteWithResult(null);
            }
                #region Exception Handling
            catch (Exception exception)
            {
                Logger.Verbose(
                    "Handling failure to archive {0} messages and {1} missed messages in conversation '{2}' by returning messages to cache. See the exception for details.",
                    exception, messages.Count, missedMessages.Count, this.stateProvider.ConversationId);
                // The regular list is empty here if its item was already stored. The missed
                // messages come from the original flushed sequence.
                this.stateProvider.Revert(messages, archivableMessages.MissedMessages);
                CompleteWithException(exception);
            }
            #endregion
        }

        /// <summary>
        /// Returns the last archived item, or null when no ID is recorded, when Exchange returns no
        /// items, or when an ExchangeRequestException or InvalidOperationException occurs. Other
        /// exceptions propagate to DoProcess and revert the batch.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed")]
        private async Task<ConversationHistoryItem> TryGetExistingConversationItemAsync()
        {
            string conversationItemId = this.stateProvider.LastArchivedItemId;
            if (string.IsNullOrEmpty(conversationItemId))
            {
                Logger.Verbose("Could not find existing conversation item for an empty conversation item ID.");
                return null;
            }
            try
            {
                Logger.Verbose("Trying to get the existing archived conversation item in conversation '{0}' by querying exchange for item with ID '{1}'", this.stateProvider.ConversationId, conversationItemId);
                IEnumerable<ConversationHistoryItem> existingConversationItem = await this.exchangeServicesCoordinator.GetConversationHistoryItemsAsync(conversationItemId.ToEnumerable());
                // Both counters are incremented only after the query returns, so failed queries
                // are not counted.
                counterBundle.ConversationHistoryItemSearchesCounter.Increment();
                ConversationHistoryItem conversationHistoryItem = existingConversationItem.FirstOrDefault();
                counterBundle.ConversationHistoryItemFetchesCounter.Increment();
                return conversationHistoryItem;
            }
                #region Exception Handling
            catch (ExchangeRequestException exception)
            {
                Logger.Verbose(
                    "Handling failure to get the existing archived conversation item with ID '{0}' in conversation '{1}' from exchange by returning no existing item. See the exception for details.",
                    exception, conversationItemId, this.stateProvider.ConversationId);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Verbose(
                    "Handling failure to get the existing archived conversation item with ID '{0}' in conversation '{1}' from exchange by returning no existing item. See the exception for details.",
                    exception, conversationItemId, this.stateProvider.ConversationId);
            }
            #endregion
            // Reached only from the two catch blocks, so the caller starts a new thread.
            return null;
        }
    }
}
