/*
 * Archives one multiparty instant-messaging conversation to Exchange by taking the pending regular
 * and missed messages from the state provider and storing up to two items: a conversation history
 * item for regular messages and a missed conversation item for missed messages. Before storing, it
 * waits for the local user's email resolution, initializes the Exchange services coordinator,
 * resolves local and remote participant details, and looks up the last archived item so that the
 * new items can extend its thread and conversation XML. Each stored item's ID is written back to
 * the state provider as LastArchivedItemId, which the next run reads to find the existing item. On
 * an email-resolution failure or any exception during archiving, messages that were not yet stored
 * are handed back through the state provider's Revert method.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Infrastructure.Exchange;
    using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
    using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
    using CaldaVex.Core.Infrastructure.Exchange.Runtime;

    /// <summary>
    /// An asynchronous operation that performs storage of instant messages to
    /// Exchange for the state to which it is associated.
    /// </summary>
    internal sealed class ArchiveMultipartyConversationAsyncOperation
        : AbstractAsyncOperation<object>
    {
        /// <summary>
        /// Source of the conversation ID, local and remote user IDs, custom subject, conference URI
        /// and pending messages; also holds LastArchivedItemId, which this operation both reads and
        /// overwrites.
        /// </summary>
        private readonly IMultipartyConversationArchiverStateProvider stateProvider;
        /// <summary>
        /// Its Promise is awaited before Dependency is read, and a failed result stops archiving
        /// without touching Exchange.
        /// </summary>
        private readonly IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver;
        private readonly IConversationParticipantsInformationManager participantsInfoManager;
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly IExtendedConversationFormatter conversationXmlFormatter;
        private readonly IConversationFormatter conversationHtmlFormatter;
        private readonly IConversationFormatter conversationSnippetFormatter;
        /// <summary>
        /// Creates fresh conversation indices, derives follow-on indices from an earlier one, and
        /// checks whether a stored index is valid.
        /// </summary>
        private readonly IConversationIndexUtilities conversationIndexUtilities;
        /// <summary>
        /// Wraps each Exchange store call made by DoProcess.
        /// </summary>
        private readonly IOperationMonitor operationMonitor;
        /// <summary>
        /// Holds the counters for created history items, created missed items, item searches and
        /// item fetches.
        /// </summary>
        private readonly PerformanceCounterBundle counterBundle;
        private readonly IMultipartyConversationSubjectFormatter conversationSubjectFormatter;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ArchiveMultipartyConversationAsyncOperation"/> class with
        /// a given state provider, local user email resolver, participants
        /// info  manager, Exchange services coordinator, conversation XML
        /// formatter, conversation HTML formatter, conversation snippet
        /// formatter, conversation index utilities, conversation subject
        /// formatter, and operation monitor.
        /// </summary>
        /// <param name="stateProvider">
        /// The archiver state provider that contains the local/remote
        /// participant details, flushed instant messages and conversation
        /// state.
        /// </param>
        /// <param name="localUserEmailResolver">
        /// The email address resolver that provides the results of the local
        /// user email resolution attempt.
        /// </param>
        /// <param name="participantsInfoManager">
        /// The participant information manager that resolve details of local
        /// and remote participants.
        /// </param>
        /// <param name="exchangeServicesCoordinator">
        /// The Exchange services coordinator that allows for storage of
        /// conversation history items.
        /// </param>
        /// <param name="conversationXmlFormatter">
        /// The formatter that converts the flushed instant messages into the
        /// expected XML by Lync in file conversation history items.
        /// </param>
        /// <param name="conversationHtmlFormatter">
        /// The formatter that converts the flushed instant messages into a
        /// simple HTML conversation representation.
        /// </param>
        /// <param name="conversationSnippetFormatter">
        /// The formatter that converts the flushed instant messages into a
        /// simple one-line representation suitable to be used as the preview
        /// message.
        /// </param>
        /// <param name="conversationIndexUtilities">
        /// The utilities that assist with derivation of conversation indices
        /// that are used for sequencing of messages in Exchange.
        /// </param>
        /// <param name="conversationSubjectFormatter">
        /// The formatter that generates subjects for instant message
        /// conversations.
        /// </param>
        /// <param name="operationMonitor">
        /// The monitor that measures in-flight operations to the Exchange
        /// servers.
        /// </param>
        /// <param name="counterBundle">
        /// The bundle of performance counters that provides access to the
        /// performance counters the operation can use.
        /// </param>
        public ArchiveMultipartyConversationAsyncOperation(
            IMultipartyConversationArchiverStateProvider stateProvider,
            IDependencyResolver<IEmailAddressResolutionResult>
                localUserEmailResolver,
            IConversationParticipantsInformationManager participantsInfoManager,
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            IExtendedConversationFormatter conversationXmlFormatter,
            IConversationFormatter conversationHtmlFormatter,
            IConversationFormatter conversationSnippetFormatter,
            IConversationIndexUtilities conversationIndexUtilities,
            IMultipartyConversationSubjectFormatter conversationSubjectFormatter,
            IOperationMonitor operationMonitor,
            PerformanceCounterBundle counterBundle)
        {
            // Every dependency is checked with AssertionHelper.NotNull before any field is
            // assigned; the checks and assignments follow a different order from the parameter
            // list, but each parameter goes to the field of the same name.
            AssertionHelper.NotNull(stateProvider, nameof(stateProvider));
            AssertionHelper.NotNull(
                localUserEmailResolver,
                nameof(localUserEmailResolver));
            AssertionHelper.NotNull(
                participantsInfoManager,
                nameof(participantsInfoManager));
            AssertionHelper.NotNull(
                exchangeServicesCoordinator,
                nameof(exchangeServicesCoordinator));
            AssertionHelper.NotNull(
                conversationXmlFormatter,
                nameof(conversationXmlFormatter));
            AssertionHelper.NotNull(
                conversationHtmlFormatter,
                nameof(conversationHtmlFormatter));
            AssertionHelper.NotNull(
                conversationSnippetFormatter,
                nameof(conversationSnippetFormatter));
            AssertionHelper.NotNull(
                conversationIndexUtilities,
                nameof(conversationIndexUtilities));
            AssertionHelper.NotNull(
                conversationSubjectFormatter,
                nameof(conversationSubjectFormatter));
            AssertionHelper.NotNull(operationMonitor, nameof(operationMonitor));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));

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
            this.conversationSubjectFormatter = conversationSubjectFormatter;
        }

        /// <summary>
        /// Executes all activities associated with the operation, such as
        /// resolution of the local user email, resolution of participant
        /// details, flushing of the conversation, connecting and storing
        /// of the conversation history items to Exchange.
        /// </summary>
        protected override async void DoProcess()
        {
            // Both sequences from the flush are copied into lists so they can be counted, tested
            // for emptiness and, for regular messages, cleared later; Revert in the failure paths
            // is given the original MissedMessages sequence rather than the copied list.
            var archivableMessages = this.stateProvider.FlushMessages();
            var messages = archivableMessages.Messages.ToList();
            var missedMessages = archivableMessages.MissedMessages.ToList();
            IEnumerable<string> remoteParticipantIds
                = this.stateProvider.RemoteUserIds;

            // When both lists are empty the operation completes with a null result at once,
            // without waiting for email resolution or contacting Exchange.
            if ((messages.Count == 0) && (missedMessages.Count == 0))
            {
                Logger.Verbose(
                    "Completing archiving of conversation '{0}' immediately "
                    + "as there are no messages to archive.",
                    this.stateProvider.ConversationId);
                this.CompleteWithResult(null);
                return;
            }

            // Dependency is read only after Promise has completed.
            await this.localUserEmailResolver.Promise;

            // Only a FailedEmailAddressResolutionResult takes the failure path; any other result,
            // null included, carries on to archiving.
            var emailResolutionFailureResult
                = this.localUserEmailResolver.Dependency
                as FailedEmailAddressResolutionResult;
            // This path completes with a null result, not an exception, after returning the
            // flushed messages to the cache.
            if (emailResolutionFailureResult != null)
            {
                Logger.Warn(
                    "Failed to archive multiparty instant messaging "
                    + "conversation '{0}' for local user '{1}' as the "
                    + "local user email could not be resolved due to '{2}'.",
                    this.stateProvider.ConversationId,
                    this.stateProvider.LocalUserId,
                    emailResolutionFailureResult);
                // At this point nothing has been stored, so the full regular list and the original
                // missed sequence are both returned.
                this.stateProvider.Revert(messages, archivableMessages.MissedMessages);
                this.CompleteWithResult(null);
                return;
            }

            // Declared outside the try block but assigned and used only inside it.
            IReadOnlyDictionary<string, UserInfo> remoteUserInfo;
            try
            {
                Logger.Verbose(
                    "Archiving {0} messages and {1} missed messages in "
                    + "conversation '{2}' by attempting to initialize "
                    + "Exchange Services Coordinator '{3}'.",
                    messages.Count,
                    missedMessages.Count,
                    this.stateProvider.ConversationId,
                    this.exchangeServicesCoordinator);
                // The coordinator is initialized before any participant lookup or Exchange query
                // in this run.
                await this.exchangeServicesCoordinator.InitializeAsync();

                Logger.Verbose(
                    "Continuing archiving of {0} messages and {1} missed "
                    + "messages in conversation '{2}' by resolving "
                    + "participants details.",
                    messages.Count,
                    missedMessages.Count,
                    this.stateProvider.ConversationId);
                var localUserInfo
                    = await this.participantsInfoManager.GetLocalUserInfoAsync();
                remoteUserInfo
                    = await this.participantsInfoManager.GetRemoteUserInfoAsync(
                    remoteParticipantIds);

                var localUserEmailAddress = localUserInfo.EmailAddress;
                var localUserDisplayName = localUserInfo.DisplayName;

                Logger.Verbose(
                    "Continuing archiving of {0} messages and {1} missed "
                    + "messages in conversation '{2}' by getting existing "
                    + "conversation thread",
                    messages.Count,
                    missedMessages.Count,
                    this.stateProvider.ConversationId);

                // Keys are compared case-insensitively, so IDs that differ only by case share one
                // entry.
                var participants
                    = new Dictionary<string, UserInfo>(StringComparer.OrdinalIgnoreCase);
                foreach (var remoteUser in remoteUserInfo)
                {
                    participants[remoteUser.Key] = remoteUser.Value;
                }

                // The local user is written last, so a remote entry whose key matches the local
                // user ID in any case is replaced; for example, with remote IDs "alice" and "bob"
                // and local ID "BOB", the map ends with two entries, and the "bob" key holds the
                // local user's info.
                participants[this.stateProvider.LocalUserId] = localUserInfo;

                // Stays null unless an existing item with a valid index is found, so the XML
                // formatter only builds on earlier XML when the thread is being extended.
                string existingConversationXml = null;
                // A null result means there was no stored item ID, the lookup failed with a
                // handled exception, or Exchange returned no item.
                var artifacts = await this.TryGetExistingConversationItemAsync();
                IEnumerable<byte> conversationIndex;
                if (artifacts != null)
                {
                    var existingIndex = artifacts.ConversationIndex;
                    // A missing or invalid index on the existing item starts a new thread, and
                    // that item's XML is then ignored.
                    if ((existingIndex == null)
                        || !this.conversationIndexUtilities.IsConversationIndexValid(
                            existingIndex))
                    {
                        Logger.Verbose(
                            "Continuing archiving of {0} messages and {1} "
                            + "missed messages in conversation '{2}' by storing "
                            + "conversation item with a fresh conversation "
                            + "thread as the existing archived conversation "
                            + "does not have a valid conversation index.",
                            messages.Count,
                            missedMessages.Count,
                            this.stateProvider.ConversationId);
                        conversationIndex
                            = this.conversationIndexUtilities.CreateConversationIndex();
                    }
                    else
                    {
                        Logger.Verbose(
                            "Continuing archiving of {0} messages and {1} "
                            + "missed messages in conversation '{2}' by "
                            + "storing conversation item using the existing "
                            + "conversation item properties to extend the "
                            + "thread conversation.",
                            messages.Count,
                            missedMessages.Count,
                            this.stateProvider.ConversationId);
                        // A valid index is extended with a derived one, and the existing item's
                        // XML is kept so the new XML can be built on it.
                        conversationIndex
                            = this.conversationIndexUtilities.CreateDerivedConversationIndex(
                                existingIndex);
                        existingConversationXml =
                            artifacts.ConversationXml;
                    }
                }
                else
                {
                    Logger.Verbose(
                        "Continuing archiving of {0} messages and {1} missed "
                        + "messages in conversation '{2}' by storing "
                        + "conversation item with a fresh conversation thread "
                        + "as there is no existing archived conversation.",
                        messages.Count,
                        missedMessages.Count,
                        this.stateProvider.ConversationId);
                    conversationIndex
                        = this.conversationIndexUtilities.CreateConversationIndex();
                }

                // The sender is the local user, using the email address and display name from the
                // participant lookup.
                var fromAddress = new EmailAddressDetails(
                    localUserEmailAddress,
                    localUserDisplayName);
                // The recipient list covers every participant, the local user included; it is a
                // deferred query, evaluated each time an item enumerates it, and participants is
                // not changed after this point.
                var toAddresses = participants.Select(p
                    => new EmailAddressDetails(
                        p.Value.EmailAddress,
                        p.Value.DisplayName));
                // Removes the local user's entry so that only remote participants are passed to
                // the subject formatter.
                var remoteParticipants = participants.Values
                    .Where(info => info != localUserInfo).ToList();

                // Records whether a regular item was stored, which decides whether the missed item
                // needs a new derived index.
                var messagesStored = false;
                if (messages.Any())
                {
                    // The XML is built from the new messages together with any XML carried over
                    // from the existing item, while the HTML and snippet cover only the new
                    // messages.
                    var conversationXml = this.conversationXmlFormatter.Format(
                        messages,
                        participants,
                        existingConversationXml);
                    var conversationHtml
                        = this.conversationHtmlFormatter.Format(
                            messages,
                            participants);
                    var conversationSnippet
                        = this.conversationSnippetFormatter.Format(
                            messages,
                            participants);
                    // The regular and missed paths build this info the same way except for the
                    // final flag, which is false here and true for the missed item.
                    var archivableConversationInfo
                        = new ArchivableConversationInfo(
                            remoteParticipants,
                            this.stateProvider.CustomSubject,
                            false);
                    var messagesSubject
                        = this.conversationSubjectFormatter.Format(
                            archivableConversationInfo);
                    var conversationHistoryItem
                        = new ConversationHistoryItem(
                            toAddresses,
                            fromAddress,
                            messagesSubject,
                            conversationHtml,
                            conversationIndex,
                            conversationXml,
                            false,
                            conversationSnippet,
                            remoteParticipantIds,
                            ArchivedConversationType.Multiparty,
                            this.stateProvider.ConferenceUri);
                    // The counter is incremented before the store call, so it also counts items
                    // whose storage then fails.
                    this.counterBundle
                        .ConversationHistoryItemsCreatedCounter
                        .Increment();
                    // Storage runs through the operation monitor; an exception here skips the rest
                    // of the try block and goes to the catch, which returns both regular and
                    // missed messages.
                    var messagesItemId = await this.operationMonitor.ExecuteAsync(
                        async (item) => await this.exchangeServicesCoordinator
                            .StoreConversationHistoryItemAsync(item),
                        conversationHistoryItem);
                    // Recording the new ID lets a later run fetch this item and extend its thread.
                    this.stateProvider.LastArchivedItemId = messagesItemId;
                    messagesStored = true;
                    // The missed item's XML is then built on top of the XML just stored rather
                    // than the older existing XML.
                    existingConversationXml = conversationXml;

                    Logger.Info(
                        "Successfully archived {0} messages in conversation "
                        + "'{1}' with item ID '{2}'.",
                        messages.Count,
                        this.stateProvider.ConversationId,
                        messagesItemId);
                }

                // Once the regular messages are stored, or if there were none, the list is emptied
                // so that a failure in the missed-item step reverts only the missed messages.
                messages.Clear();

                if (missedMessages.Any())
                {
                    // If a regular item was just stored with this index, the missed item gets an
                    // index derived from it, so each item stored in a run gets its own index; with
                    // no regular item stored, the index chosen earlier is used as it is.
                    if (messagesStored)
                    {
                        conversationIndex
                            = this.conversationIndexUtilities
                            .CreateDerivedConversationIndex(conversationIndex);
                    }

                    Logger.Verbose(
                        "Continuing archiving of {0} missed messages in "
                        + "conversation '{1}' by storing a missed "
                        + "conversation history item containing "
                        + "{0} missed messages.",
                        missedMessages.Count,
                        this.stateProvider.ConversationId);
                    // Formatting mirrors the regular path but uses missed messages and a
                    // MissedConversationItem stored through StoreMissedConversationItemAsync.
                    var conversationXml = this.conversationXmlFormatter.Format(
                        missedMessages,
                        participants,
                        existingConversationXml);
                    var conversationHtml
                        = this.conversationHtmlFormatter.Format(
                            missedMessages,
                            participants);
                    var conversationSnippet
                        = this.conversationSnippetFormatter.Format(
                            missedMessages,
                            participants);
                    var archivableConversationInfo
                        = new ArchivableConversationInfo(
                            remoteParticipants,
                            this.stateProvider.CustomSubject,
                            true);
                    var missedSubject
                        = this.conversationSubjectFormatter.Format(
                            archivableConversationInfo);
                    var conversationHistoryItem
                        = new MissedConversationItem(
                            toAddresses,
                            fromAddress,
                            missedSubject,
                            conversationHtml,
                            conversationIndex,
                            conversationXml,
                            false,
                            conversationSnippet,
                            remoteParticipantIds,
                            ArchivedConversationType.Multiparty,
                            this.stateProvider.ConferenceUri);
                    // As with the regular item, this counter is incremented before storage is
                    // attempted.
                    this.counterBundle
                        .MissedConversationItemsCreatedCounter
                        .Increment();
                    var missedItemId = await this.operationMonitor.ExecuteAsync(
                        async (converationItem) => await this.exchangeServicesCoordinator
                            .StoreMissedConversationItemAsync(converationItem),
                            conversationHistoryItem);
                    // This overwrites the regular item's ID, so the next run's lookup starts from
                    // the missed item.
                    this.stateProvider.LastArchivedItemId = missedItemId;

                    Logger.Info(
                        "Successfully archived {0} missed messages in "
                        + "conversation '{1}' with item ID '{2}'.",
                        missedMessages.Count,
                        this.stateProvider.ConversationId,
                        missedItemId);
                }

                // Reached only after every store in this run has succeeded.
                this.CompleteWithResult(null);
            }
            catch (Exception e)
            {
                Logger.Verbose(
                    "Handling failure to archive {0} messages and {1} missed "
                    + "messages in conversation '{2}' by returning messages to "
                    + "cache. See the exception for details.",
                    e,
                    messages.Count,
                    missedMessages.Count,
                    this.stateProvider.ConversationId);
                // The regular list is empty here if its item was already stored, so only unstored
                // messages go back; the missed messages are always returned, even if their store
                // call was reached.
                this.stateProvider.Revert(messages, archivableMessages.MissedMessages);

                // Unlike the email-resolution failure, this path completes with the exception
                // rather than a null result.
                this.CompleteWithException(e);
            }
        }

        /// <summary>
        /// Looks up the last archived item in Exchange by its stored ID and returns it, or null
        /// when there is no ID, no matching item, or the lookup fails with an
        /// ExchangeRequestException or InvalidOperationException; other exceptions propagate to
        /// DoProcess, whose catch reverts all messages and fails the operation.
        /// </summary>
        private async Task<ConversationHistoryItem> TryGetExistingConversationItemAsync()
        {
            var conversationItemId = this.stateProvider.LastArchivedItemId;
            // A null or empty ID means nothing has been archived for this conversation yet, so
            // Exchange is not queried.
            if (string.IsNullOrEmpty(conversationItemId))
            {
                Logger.Verbose(
                    "Could not find existing conversation item for an empty "
                    + "conversation item ID.");
                return null;
            }

            try
            {
                Logger.Verbose(
                    "Trying to get the existing archived conversation item in "
                    + "conversation '{0}' by querying exchange for item with "
                    + "ID '{1}'",
                    this.stateProvider.ConversationId,
                    conversationItemId);
                // The single ID is passed as a sequence because the coordinator's query accepts
                // several IDs.
                var idEnumerable = conversationItemId.ToEnumerable();
                var items = await this.exchangeServicesCoordinator
                    .GetConversationHistoryItemsAsync(idEnumerable);
                // The search counter is incremented only after the query returns without throwing.
                this.counterBundle.ConversationHistoryItemSearchesCounter
                    .Increment();
                // Only the first returned item is used, and null is returned when Exchange finds
                // none.
                var conversationHistoryItem = items.FirstOrDefault();
                // The fetch counter is incremented even when FirstOrDefault yields null.
                this.counterBundle.ConversationHistoryItemFetchesCounter
                    .Increment();
                return conversationHistoryItem;
            }
            catch (ExchangeRequestException e)
            {
                Logger.Verbose(
                    "Handling failure to get the existing archived "
                    + "conversation item with ID '{0}' in conversation '{1}' "
                    + "from exchange by returning no existing item. See the "
                    + "exception for details.",
                    e,
                    conversationItemId,
                    this.stateProvider.ConversationId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Verbose(
                    "Handling failure to get the existing archived "
                    + "conversation item with ID '{0}' in conversation '{1}' "
                    + "from exchange by returning no existing item. See the "
                    + "exception for details.",
                    e,
                    conversationItemId,
                    this.stateProvider.ConversationId);
            }

            // Reached only from the two catch blocks, so a handled lookup failure makes DoProcess
            // start a fresh thread instead of failing.
            return null;
        }
    }
}
