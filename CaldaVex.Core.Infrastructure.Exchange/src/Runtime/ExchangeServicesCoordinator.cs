/*
 * Coordinates one user's access to Exchange Web Services. Once the local user's email address
 * resolves, it runs autodiscovery to find the services URL, binds the proxy, photo client and
 * version resolver to that URL, and checks that the conversation history folder exists. A state
 * machine per instance (InitialState, Initializing, Initialized, Disposed), guarded by a lock,
 * gates all of this. InitializeAsync starts at most one background run at a time and hands callers
 * the task for the run in progress, and a failed run returns to InitialState with a fresh task so
 * it can be retried. Once Initialized, the public operations add and remove IM contacts, store and
 * find conversation items, fetch stored items and set the user photo. Each request gets a new
 * operation ID for logging, and transport, timeout, processing and error-response failures are
 * turned into ExchangeRequestException, while a disposed proxy surfaces as
 * InvalidOperationException.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Common.Concurrency;
    using Common.Logging;
    using Common.Runtime;
    using Common.Utilities;
    using Common.Wcf;
    using EmailAddress;
    using Ews;
    using MailboxServices;
    using WebService;

    /// <summary>
    /// Provides services via EWS using the user ID.
    /// </summary>
    internal sealed class ExchangeServicesCoordinator : IExchangeServicesCoordinator
    {
        /// <summary>
        /// The state transitions.
        /// </summary>
        private static readonly StateMachineFactory<ExchangeServicesCoordinatorState> StateMachineFactory =
            new StateMachineFactory<ExchangeServicesCoordinatorState>(ExchangeServicesCoordinatorState.InitialState);

        /// <summary>
        /// The prefix of <see cref="EmailAddress"/> user protocol.
        /// </summary>
        private const string UserIdPrefix = "sip:";

        /// <summary>
        /// The state handler.
        /// </summary>
        private readonly StateMachine<ExchangeServicesCoordinatorState> stateMachine;

        /// <summary>
        /// The Exchange Services URL provider.
        /// </summary>
        private readonly IExchangeServicesUrlProvider exchangeServicesUrlProvider;

        /// <summary>
        /// The wrapped Exchange Service proxy.
        /// </summary>
        private readonly IWrappedExchangeWebServiceProxy wrappedExchangeServiceProxy;

        /// <summary>
        /// The execution context.
        /// </summary>
        private readonly IExecutionContext executionContext;

        /// <summary>
        /// the logged in user email resolver.
        /// </summary>
        private readonly IDependencyResolver<IEmailAddressResolutionResult> localUserEmailAddressResolver;

        /// <summary>
        /// The Exchange services type converter.
        /// </summary>
        private readonly IExchangeServicesTypeConverter exchangeServicesTypeConverter;

        /// <summary>
        /// The conversation history folder manager.
        /// </summary>
        private readonly IFolderManager conversationHistoryFolderManager;

        /// <summary>
        /// The missed conversations folder manager.
        /// </summary>
        private readonly IFolderManager missedConversationsFolderManager;

        /// <summary>
        /// The user photo client.
        /// </summary>
        private readonly IUserPhotoClient userPhotoClient;

        /// <summary>
        /// The operation ID provider.
        /// </summary>
        private readonly IUniqueIdProvider operationIdProvider;

        /// <summary>
        /// The Exchange server version resolver.
        /// </summary>
        private readonly IExchangeServerVersionResolver exchangeServerVersionResolver;

        /// <summary>
        /// The Exchange HTTP client.
        /// </summary>
        private readonly IExchangeHttpClient exchangeHttpClient;

        /// <summary>
        /// The lock for accessing the state.
        /// </summary>
        private readonly object stateLock = new object();

        /// <summary>
        /// The task about to complete when initialization completes.
        /// </summary>
        private TaskCompletionSource<object> initializationTaskCompletionSource;

        /// <summary>
        /// Initializes static members of the <see cref="ExchangeServicesCoordinator"/> class.
        /// </summary>
        static ExchangeServicesCoordinator()
        {
            // Every non-disposed state lists Disposed as a target and no transition is listed out
            // of Disposed, so Dispose can be accepted at most once. InitialState moves forward
            // only to Initializing, which is how InitializeAsync claims the right to start a run.
            StateMachineFactory.When(ExchangeServicesCoordinatorState.InitialState)
                .CanTransition(ExchangeServicesCoordinatorState.Initializing)
                .CanTransition(ExchangeServicesCoordinatorState.Disposed);
            // Initializing moves to Initialized when a run succeeds, or back to InitialState when it fails.
            StateMachineFactory.When(ExchangeServicesCoordinatorState.Initializing)
                .CanTransition(ExchangeServicesCoordinatorState.InitialState)
                .CanTransition(ExchangeServicesCoordinatorState.Initialized)
                .CanTransition(ExchangeServicesCoordinatorState.Disposed);
            // Initialized has Disposed as its only exit, so a later InitializeAsync cannot
            // re-enter Initializing and instead gets the task that has already completed.
            StateMachineFactory.When(ExchangeServicesCoordinatorState.Initialized)
                .CanTransition(ExchangeServicesCoordinatorState.Disposed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeServicesCoordinator"/> class.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="localUserEmailAddressResolver">The logged in user email resolver.</param>
        /// <param name="exchangeServicesUrlProvider">The Exchange Services URL provider.</param>
        /// <param name="wrappedExchangeServiceProxy">The wrapped Exchange Service proxy.</param>
        /// <param name="exchangeServicesTypeConverter">The Exchange services type converter.</param>
        /// <param name="conversationHistoryFolderManager">The conversation history folder manager.</param>
        /// <param name="missedConversationsFolderManager">The missed conversations folder manager.</param>
        /// <param name="operationIdProvider">The operation ID provider.</param>
        /// <param name="userPhotoClient">The user photo client.</param>
        /// <param name="exchangeServerVersionResolver">The Exchange server version resolver.</param>
        /// <param name="exchangeHttpClient">
        /// The Exchange HTTP client.
        /// </param>
        public ExchangeServicesCoordinator(
            IExecutionContext executionContext,
            IDependencyResolver<IEmailAddressResolutionResult> localUserEmailAddressResolver,
            IExchangeServicesUrlProvider exchangeServicesUrlProvider,
            IWrappedExchangeWebServiceProxy wrappedExchangeServiceProxy,
            IExchangeServicesTypeConverter exchangeServicesTypeConverter,
            IFolderManager conversationHistoryFolderManager,
            IFolderManager missedConversationsFolderManager,
            IUniqueIdProvider operationIdProvider,
            IUserPhotoClient userPhotoClient,
            IExchangeServerVersionResolver exchangeServerVersionResolver,
            IExchangeHttpClient exchangeHttpClient)
        {
            // Every collaborator is required up front, because the methods below call them without
            // further null checks.
            AssertionHelper.NotNull(executionContext, nameof(executionContext));
            AssertionHelper.NotNull(localUserEmailAddressResolver, nameof(localUserEmailAddressResolver));
            AssertionHelper.NotNull(exchangeServicesUrlProvider, nameof(exchangeServicesUrlProvider));
            AssertionHelper.NotNull(wrappedExchangeServiceProxy, nameof(wrappedExchangeServiceProxy));
            AssertionHelper.NotNull(exchangeServicesTypeConverter, nameof(exchangeServicesTypeConverter));
            AssertionHelper.NotNull(conversationHistoryFolderManager, nameof(conversationHistoryFolderManager));
            AssertionHelper.NotNull(missedConversationsFolderManager, nameof(missedConversationsFolderManager));
            AssertionHelper.NotNull(operationIdProvider, nameof(operationIdProvider));
            AssertionHelper.NotNull(userPhotoClient, nameof(userPhotoClient));
            AssertionHelper.NotNull(exchangeServerVersionResolver, nameof(exchangeServerVersionResolver));
            AssertionHelper.NotNull(exchangeHttpClient, nameof(exchangeHttpClient));

            this.executionContext = executionContext;
            this.localUserEmailAddressResolver = localUserEmailAddressResolver;
            this.wrappedExchangeServiceProxy = wrappedExchangeServiceProxy;
            this.exchangeServicesUrlProvider = exchangeServicesUrlProvider;
            this.exchangeServicesTypeConverter = exchangeServicesTypeConverter;
            this.conversationHistoryFolderManager = conversationHistoryFolderManager;
            this.missedConversationsFolderManager = missedConversationsFolderManager;
            // This is the task the first InitializeAsync callers receive; it is replaced only
            // after a failed run, in CompleteInitializationWithException.
            this.initializationTaskCompletionSource = new TaskCompletionSource<object>();
            this.operationIdProvider = operationIdProvider;
            this.userPhotoClient = userPhotoClient;
            this.exchangeServerVersionResolver = exchangeServerVersionResolver;
            this.exchangeHttpClient = exchangeHttpClient;

            // Each instance gets its own machine from the shared static factory, starting in
            // InitialState as configured in the static constructor.
            this.stateMachine = StateMachineFactory.CreateStateMachine();
        }

        #region Public Implementation - IExchangeServicesCoordinator

        /// <inheritdoc />
        public ExchangeServicesCoordinatorState State => this.stateMachine.State;

        /// <inheritdoc />
        public string ExchangeServicesUrl { get; private set; }

        /// <inheritdoc />
        public string EmailAddress { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            // Transition reports whether the move to Disposed was accepted, and the four clients
            // are released only then, so repeated Dispose calls do nothing. The URL provider,
            // address resolver and folder managers are not disposed here.
            if (this.stateMachine.Transition(ExchangeServicesCoordinatorState.Disposed))
            {
                this.wrappedExchangeServiceProxy.Dispose();
                this.userPhotoClient.Dispose();
                this.exchangeServerVersionResolver.Dispose();
                this.exchangeHttpClient.Dispose();
            }
        }

        /// <inheritdoc/>
        public async Task AddNewImContactToGroupAsync(string contactId, string displayName)
        {
            // The ID is validated before the state check, so a null or empty ID fails with an
            // argument error even on an uninitialized instance.
            AssertionHelper.NotNullOrEmpty(contactId, nameof(contactId));
            this.AssertInitialized("add new IM contact to group");

            // The request is built from the address without the protocol prefix: "sip:abc" becomes
            // "abc", and "abc" passes through unchanged.
            var contactEmailAddress = RemoveContactIdPrefix(contactId);
            var operationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Requesting adding a new IM contact with ID '{0}' and display name '{1}' with operation ID '{2}'.", contactEmailAddress, displayName ?? "<none>", operationId);

            var wrappedAddContactToGroup = this.exchangeServicesTypeConverter.GetWrappedAddContactToGroup(contactEmailAddress, displayName);
            // The wrapper throws on an error response, a transport failure, a processing failure
            // or a timeout, so returning normally means the service did not report an error.
            await this.ExecuteAndWrapErrorsAsync(
                "add new IM contact",
                proxy => proxy.AddNewImContactToGroupAsync(wrappedAddContactToGroup, operationId));
        }

        /// <inheritdoc/>
        public async Task RemoveContactFromImListAsync(string contactId)
        {
            // Removal takes two round trips. The IM list is fetched to find the persona, and then
            // its item ID is sent in a separate remove request, each with its own operation ID.
            AssertionHelper.NotNullOrEmpty(contactId, nameof(contactId));
            this.AssertInitialized("remove IM contact");

            var getImListOperationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Requesting removing contact with ID '{0}' from the IM list by first fetching the IM list with operation ID '{1}'.", contactId, getImListOperationId);
            var getImListResponse = await this.ExecuteAndWrapErrorsAsync(
                "get IM item list for removing contact",
                proxy => proxy.GetImItemListAsync(getImListOperationId));

            // Personas are read from the single response message that the wrapper has already
            // checked for an error class.
            var imList = getImListResponse.Response.Personas;
            // Each persona address is given the "sip:" prefix and compared ignoring case, so
            // contactId must carry the prefix itself to match. For example, "SIP:abc" matches a
            // persona whose ImAddress is "abc", but "abc" matches nothing. If several personas
            // match, the first one is used.
            var contactToRemove = imList.FirstOrDefault(
                persona => contactId.Equals(EnsureIdHasUserProtocol(persona.ImAddress), StringComparison.OrdinalIgnoreCase));
            // A contact that is not in the list is treated as already removed: the method logs and
            // returns normally instead of throwing.
            if (contactToRemove == null)
            {
                Logger.Verbose(
                    "Ignoring request to remove contact with ID '{0}' as the received IM list of {1} contact(s) does not contain the contact",
                    contactId,
                    imList.Count());
                return;
            }

            // The converter yields null when the persona is listed but is not an IM contact, as
            // the log below says, and that case is also a silent no-op rather than an error.
            var contactItemId = this.exchangeServicesTypeConverter.TryGetContactItemId(contactToRemove);
            if (contactItemId == null)
            {
                Logger.Verbose(
                    "Ignoring request to remove contact with ID '{0}' as the received IM list of {1} contact(s) contains the contact as a non-IM contact",
                    contactId,
                    imList.Count());
                return;
            }

            // A second, separate operation ID ties the remove request to its own log line, apart
            // from the list fetch.
            var removeContactOperationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Requesting removing of contact with ID '{0}' by removing IM contact with resolved item ID '{1}' using operation ID '{2}'", contactId, contactItemId.Id, removeContactOperationId);
            await this.ExecuteAndWrapErrorsAsync(
                "remove IM contact",
                proxy => proxy.RemoveContactFromImListAsync(contactItemId, removeContactOperationId));
        }

        /// <inheritdoc/>
        public async Task EnsureConversationHistoryFolderExistsAsync()
        {
            // There is no state check here, which lets DoInitialize call this while the state is
            // still Initializing. Any folder failure comes straight from the folder manager,
            // without this class wrapping it.
            await this.conversationHistoryFolderManager.EnsureFolderExistsAsync();
        }

        /// <inheritdoc/>
        public async Task EnsureMissedConversationsFolderExistsAsync()
        {
            // Nothing in this class calls this during initialization, so the missed conversations
            // folder ID stays unknown until a caller does. Until then
            // FindMissedConversationItemsAsync fails with FolderNotKnown.
            await this.missedConversationsFolderManager.EnsureFolderExistsAsync();
        }

        /// <inheritdoc/>
        public async Task<string> StoreConversationHistoryItemAsync(ConversationHistoryItem conversationItem)
        {
            AssertionHelper.NotNull(conversationItem, nameof(conversationItem));
            this.AssertInitialized("store conversation history item");

            // Reading the folder ID throws ExchangeRequestException with FolderNotKnown if the
            // folder manager has not resolved it, for example when initialization tolerated a
            // failed folder check.
            var targetFolderId = this.GetConversationHistoryFolderId("store conversation history item");
            // The ID of the created item comes back as a string from the shared store helper
            // below.
            return await this.StoreConversationItemAsync(targetFolderId, conversationItem);
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<ConversationHistoryItem>> GetConversationHistoryItemsAsync(IEnumerable<string> itemIds)
        {
            AssertionHelper.NotNull(itemIds, nameof(itemIds));
            this.AssertInitialized("get conversation history items");
            // This only checks that the history folder is known; the lookup itself goes by item ID
            // and never uses the folder ID.
            this.AssertConversationHistoryIsAccessible("get conversation history items");

            // The IDs are materialized once, so the count check and the error messages all work on
            // the same list.
            var itemIdsList = itemIds.ToList();
            var itemResponseShape = this.exchangeServicesTypeConverter.GetConversationItemResponseShape();

            var operationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Requesting getting conversation history items with the following item IDs '[{0}]' with operation ID '{1}'.", string.Join(", ", itemIds), operationId);
            try
            {
                // One batched GetItem call is made, with each ID converted to its wrapped form,
                // and one response message is expected for each requested ID.
                var getConversationItemsResponse = await this.wrappedExchangeServiceProxy.GetItemsAsync(
                    itemIdsList.Select(this.exchangeServicesTypeConverter.GetWrappedItemId),
                    itemResponseShape,
                    operationId);

                // The counts are compared first. If 3 IDs are requested and 2 messages come back,
                // the whole call fails with ItemNotFound and no partial results are returned.
                if (getConversationItemsResponse.Response.Count() != itemIdsList.Count)
                {
                    throw new ExchangeRequestException(
                        $"Failed to get the conversation items with IDs '{string.Join(", ", itemIdsList)}' as the number of responses '{getConversationItemsResponse.Response.Count()}' does not equal the number of requested IDs '{itemIdsList.Count}'.",
                        ExchangeRequestFailureReason.ItemNotFound,
                        getConversationItemsResponse.DiagnosticHeaders);
                }

                var conversationHistoryItems = new List<ConversationHistoryItem>();
                foreach (var responseMessage in getConversationItemsResponse.Response)
                {
                    // A single error message fails the entire batch, and the failure reason comes
                    // from that message's response code.
                    if (responseMessage.ResponseClass == WrappedResponseClassType.Error)
                    {
                        throw new ExchangeRequestException(
                            "Failed to get the conversation items with IDs '" + string.Join(", ", itemIdsList) + "' as an error response was received from the exchange service.",
                            this.exchangeServicesTypeConverter.ConvertResponseCodeToFailureReason(responseMessage.ResponseCode),
                            getConversationItemsResponse.DiagnosticHeaders,
                            responseMessage.ResponseCode,
                            responseMessage.MessageText,
                            responseMessage.MessageXml);
                    }

                    // Each message must carry at least one item, and an empty message is reported
                    // as ItemNotFound.
                    if (!responseMessage.Items.Any())
                    {
                        throw new ExchangeRequestException(
                            "Failed to get the conversation items with IDs '" + string.Join(", ", itemIdsList) + "' as no conversation items were contained in the exchange services response.",
                            ExchangeRequestFailureReason.ItemNotFound,
                            getConversationItemsResponse.DiagnosticHeaders);
                    }

                    // Items that are not instant messages are skipped without a log entry, so the
                    // result can hold fewer entries than there are IDs. For example, 3 IDs where
                    // one is a non-IM item yield 2 results.
                    foreach (var messageItem in responseMessage.Items)
                    {
                        // Conversion failures for a single item are contained here, so one
                        // malformed item is logged and skipped instead of failing the batch.
                        try
                        {
                            if (!this.exchangeServicesTypeConverter.GetIsInstantMessageItem(messageItem))
                            {
                                continue;
                            }

                            conversationHistoryItems.Add(this.exchangeServicesTypeConverter.GetConversationItem(messageItem));
                        }
                        catch (ArgumentException exception)
                        {
                            // ArgumentException is taken to mean missing required properties. The
                            // item ID is read null-safely because it may be absent as well.
                            Logger.Verbose("Skipping conversation history item '{0}' as it does not contain the required properties, see the exception for details.", exception, messageItem.ItemId?.Id);
                        }
                        catch (FormatException exception)
                        {
                            Logger.Verbose("Skipping conversation history item '{0}' as it contains an invalid property value, see the exception for details.", exception, messageItem.ItemId?.Id);
                        }
                    }
                }

                // The order follows the response messages and the items within each one.
                return conversationHistoryItems;
            }
            catch (ArgumentException exception)
            {
                // This is reached for an ArgumentException raised outside the item handlers. No
                // response is available at this point, so null is passed for the diagnostic
                // headers.
                throw new ExchangeRequestException(
                    "Failed to get the conversation item with IDs '" + string.Join(", ", itemIdsList) + "' as there was an error converting the conversation items in the exchange services response. See the inner exception for details.",
                    ExchangeRequestFailureReason.RequestError,
                    null,
                    exception);
            }
            catch (WcfRequestException exception)
            {
                // Transport failures are classified from the WCF exception by the converter
                // instead of using a fixed reason.
                throw new ExchangeRequestException(
                    "Failed to get the conversation items with IDs '" + string.Join(", ", itemIdsList) + "' as there was an error communicating with the exchange services. See the inner exception for details.",
                    this.exchangeServicesTypeConverter.ConvertWcfExceptionToFailureReason(exception),
                    null,
                    exception);
            }
            catch (WrappedExchangeOperationException exception)
            {
                throw new ExchangeRequestException(
                    "Failed to get the conversation items with IDs '" + string.Join(", ", itemIdsList) + "' as there was an error processing the exchange services response. See the inner exception for details.",
                    ExchangeRequestFailureReason.RequestError,
                    null,
                    exception);
            }
            catch (FormatException exception)
            {
                // This handles a FormatException raised outside the item handlers; the message
                // attributes it to the conversation index field.
                throw new ExchangeRequestException(
                    "Failed to get the conversation item with IDs '" + string.Join(", ", itemIdsList) + "' as the conversation index field is malformed. See the inner exception for details.",
                    ExchangeRequestFailureReason.RequestError,
                    null,
                    exception);
            }
            catch (ObjectDisposedException exception)
            {
                // A disposed proxy is reported as InvalidOperationException, not as an
                // ExchangeRequestException, the same mapping the other request paths in this class
                // use.
                throw new InvalidOperationException(
                    "Failed to get the conversation items with IDs '" + string.Join(", ", itemIdsList) + "' as the exchange services proxy has been disposed. See the inner exception for details.",
                    exception);
            }
            catch (TimeoutException exception)
            {
                // Timeouts map to the Infrastructure reason, the same as in
                // FindConversationItemsAsync and ExecuteAndWrapErrorsAsync.
                throw new ExchangeRequestException(
                    "Failed to get the conversation items with IDs '" + string.Join(", ", itemIdsList) + "' as the operation has timed out. See the inner exception for details.",
                    ExchangeRequestFailureReason.Infrastructure,
                    null,
                    exception);
            }
        }

        /// <inheritdoc/>
        public async Task<FindConversationItemsResult> FindConversationHistoryItemsAsync(string userId, int offset, int pageSize, DateTimeOffset? sinceDateTime = null)
        {
            this.AssertInitialized("store conversation history item");
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));
            // Both offset and pageSize must lie between 0 and int.MaxValue, so negative values are
            // rejected while zero passes.
            AssertionHelper.InRange(0, int.MaxValue, offset, nameof(offset));
            AssertionHelper.InRange(0, int.MaxValue, pageSize, nameof(pageSize));

            // The single folder ID is wrapped as a sequence because the shared finder accepts
            // several target folders.
            var targetFolderIds = this.GetConversationHistoryFolderId($"store conversation history item for user {userId}").ToEnumerable();
            // The converter takes the page size first and the offset second, the reverse of this
            // method's parameter order.
            var pageView = this.exchangeServicesTypeConverter.GetWrappedIndexedPageView(pageSize, offset);

            return await this.FindConversationItemsAsync(targetFolderIds, userId, pageView, sinceDateTime);
        }

        /// <inheritdoc />
        public async Task<FindConversationItemsResult> FindMissedConversationItemsAsync(string userId, int offset, int pageSize, DateTimeOffset? sinceDateTime)
        {
            // This mirrors FindConversationHistoryItemsAsync but reads the missed conversations
            // folder ID, which is known only after EnsureMissedConversationsFolderExistsAsync has
            // run.
            this.AssertInitialized("find missed conversation items");
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));
            AssertionHelper.InRange(0, int.MaxValue, offset, nameof(offset));
            AssertionHelper.InRange(0, int.MaxValue, pageSize, nameof(pageSize));

            var targetFolderIds = this.GetMissedConversationHistoryFolderId($"find missed conversation items for user {userId}").ToEnumerable();
            var pageView = this.exchangeServicesTypeConverter.GetWrappedIndexedPageView(pageSize, offset);

            return await this.FindConversationItemsAsync(targetFolderIds, userId, pageView, sinceDateTime);
        }

        /// <inheritdoc/>
        public async Task<string> StoreMissedConversationItemAsync(MissedConversationItem conversationItem)
        {
            AssertionHelper.NotNull(conversationItem, nameof(conversationItem));
            this.AssertInitialized("store missed conversation item");

            // Missed items are created in the distinguished inbox folder, not in the folder held
            // by the missed conversations folder manager, so this works even before that folder is
            // resolved.
            var targetFolderId = this.exchangeServicesTypeConverter.GetInboxFoldersDistinguishedFolderId();
            return await this.StoreConversationItemAsync(targetFolderId, conversationItem);
        }

        /// <inheritdoc/>
        public async Task<bool> IsSetUserPhotoSupportedAsync()
        {
            this.AssertInitialized("determine set-user-photo support");

            // The version resolver was bound to the services URL during autodiscovery, which is
            // why initialization must come first.
            var exchangeVersion = await this.exchangeServerVersionResolver.GetVersionAsync();
            // Support starts at version 15.1. So 14.3 gives false, 15.0 gives false, 15.1 and 15.2
            // give true, and 16.0 gives true whatever its minor version.
            return exchangeVersion.MajorVersion > 15
                || (exchangeVersion.MajorVersion == 15
                    && exchangeVersion.MinorVersion >= 1);
        }

        /// <inheritdoc/>
        public async Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            // The stream is handed straight to the photo client; this method neither reads it,
            // rewinds it nor copies it.
            AssertionHelper.NotNull(content, nameof(content));
            this.AssertInitialized("set user photo");

            try
            {
                await this.userPhotoClient.SetUserPhotoAsync(content, cancellationToken);
            }
            catch (ObjectDisposedException exception)
            {
                // A disposed client is mapped to InvalidOperationException, the same as on the
                // request paths, and other failures from the client propagate as thrown.
                throw new InvalidOperationException("Unable to set the user photo in Exchange as the user photo client has been disposed.", exception);
            }
        }

        /// <inheritdoc />
        public Task InitializeAsync()
        {
            Task result;
            // The disposal check, the read of the current task and the claim on Initializing all
            // happen under one lock. Two concurrent callers therefore cannot both start a run, and
            // each gets the task of the run in progress.
            lock (this.stateLock)
            {
                this.AssertNotDisposed("initialize the instance");
                // The task is read before the transition, because a failed run swaps the source
                // and a caller must hold the task of the run it started or joined.
                result = this.initializationTaskCompletionSource.Task;
                // The transition is refused while Initializing, where the caller joins the running
                // attempt, and while Initialized, where the task has already completed. Either way
                // the caller awaits the existing task.
                if (!this.stateMachine.Transition(ExchangeServicesCoordinatorState.Initializing))
                {
                    return result;
                }
            }

            // The run happens outside the lock and is not awaited, so its outcome reaches callers
            // only through the task captured above.
            this.DoInitialize();
            return result;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // EmailAddress stays null until initialization has resolved the address, and State is
            // read without the lock.
            return $"[Exchange Services Coordinator: State='{this.State}', Exchange Services Url Provider='{this.exchangeServicesUrlProvider}', Wrapped Exchange Service Proxy='{this.wrappedExchangeServiceProxy}', "
                + $"Execution Context='{this.executionContext}', Local User Email Resolver='{this.localUserEmailAddressResolver}', User Email='{this.EmailAddress}']";
        }

        /// <summary>
        /// Converts the provided <paramref name="contactId"/> to remove the user protocol part of <see cref="EmailAddress"/>
        /// </summary>
        /// <param name="contactId">The contact ID to remove.</param>
        /// <returns>The converted email address.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the provided contact ID value is <c>null</c>.</exception>
        /// <exception cref="ArgumentOperationException">Thrown when the provided contact ID value is empty.</exception>
        private static string RemoveContactIdPrefix(string contactId)
        {
            AssertionHelper.NotNullOrEmpty(contactId, nameof(contactId));

            // The prefix comparison ignores case, so "SIP:" and "sip:" are both removed. Only one
            // leading prefix goes: "sip:sip:abc" becomes "sip:abc".
            if (!contactId.StartsWith(UserIdPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return contactId;
            }

            return contactId.Substring(UserIdPrefix.Length);
        }

        /// <summary>
        /// Ensures the provided <paramref name="userId"/> starts with user protocol.
        /// </summary>
        /// <param name="userId">The user ID.</param>
        /// <returns>The modified user ID.</returns>
        private static string EnsureIdHasUserProtocol(string userId)
        {
            // Null is rejected but empty is allowed, which yields just "sip:".
            AssertionHelper.NotNull(userId, nameof(userId));

            // The prefix is added only when missing, ignoring case, so "SIP:abc" is returned as it
            // is instead of becoming "sip:SIP:abc".
            if (!userId.StartsWith(UserIdPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return UserIdPrefix + userId;
            }

            return userId;
        }

        /// <summary>
        /// Performs the initialize.
        /// </summary>
        private async void DoInitialize()
        {
            // This waits for the local user's address resolution to finish, and the outcome is
            // then read from Dependency, not from the awaited promise.
            await this.localUserEmailAddressResolver.Promise;
            var emailResolutionResult = this.localUserEmailAddressResolver.Dependency;
            var failedEmailAddressResolutionResult = emailResolutionResult as FailedEmailAddressResolutionResult;
            if (failedEmailAddressResolutionResult != null)
            {
                // UserNotExist and Infrastructure map to the matching provisioning reasons, and
                // every other resolution failure reason becomes Unknown.
                var failureReason = failedEmailAddressResolutionResult.FailureReason == EmailAddressResolutionFailureReason.UserNotExist
                    ? ExchangeServicesProvisionFailureReason.UserNotExist
                    : failedEmailAddressResolutionResult.FailureReason == EmailAddressResolutionFailureReason.Infrastructure
                        ? ExchangeServicesProvisionFailureReason.Infrastructure
                        : ExchangeServicesProvisionFailureReason.Unknown;

                // Failing here returns the state to InitialState and faults the current task, so a
                // later InitializeAsync starts a fresh attempt.
                this.CompleteInitializationWithException(new ExchangeServicesProvisionException(
                    $"Failed to initialize Exchange services as resolving the local user email address failed: '{failedEmailAddressResolutionResult}'.",
                    failureReason: failureReason));
                return;
            }

            // A result that is neither failed nor successful is treated as an unknown failure,
            // rather than letting the run continue without an address.
            var successfulEmailAddressResolutionResult = emailResolutionResult as SuccessfulEmailAddressResolutionResult;
            if (successfulEmailAddressResolutionResult == null)
            {
                this.CompleteInitializationWithException(new ExchangeServicesProvisionException(
                    "Failed to initialize Exchange services as resolving the local user email address failed due to an unexpected email resolution result.",
                    failureReason: ExchangeServicesProvisionFailureReason.Unknown));
                return;
            }

            var emailAddress = successfulEmailAddressResolutionResult.EmailAddress;
            Logger.Verbose("Attempting to initialize the exchange services for user with email address '{0}'.", emailAddress);
            // The address is stored before autodiscovery, which reads it from this property. It
            // stays set even if the run later fails.
            this.EmailAddress = emailAddress;

            try
            {
                // Disposal and provisioning errors end the run as failures.
                // InvalidOperationException is only logged as a warning and the run continues, on
                // the view stated in the log that autodiscovery was already performed by an
                // earlier attempt.
                await this.PerformAutodiscoveryAndBindingAsync();
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Error("Failed to perform auto discovery while initializing Exchange services for user with email address '{0}' as the underlying services have been disposed. See the exception for details.", exception, emailAddress);
                // The original exception is passed through unchanged, so awaiting callers see the
                // ObjectDisposedException itself.
                this.CompleteInitializationWithException(exception);
                return;
            }
            catch (InvalidOperationException exception)
            {
                Logger.Warn("Handling failure to perform auto discovery by continuing with initializion of Exchange services for user with email address '{0}' as auto discovery has already been performed. See the exception for details.", exception, emailAddress);
            }
            catch (ExchangeServicesProvisionException exception)
            {
                Logger.Error("Failed to perform the auto discovery while initializing Exchange services for user with email address '{0}'. See the exception for details.", exception, emailAddress);
                this.CompleteInitializationWithException(exception);
                return;
            }

            // An ExchangeRequestException from the folder check does not stop initialization. The
            // instance still becomes Initialized, and history operations then fail with
            // FolderNotKnown until the folder is ensured. An InvalidOperationException, which the
            // log attributes to disposed services, does fail the run.
            try
            {
                await this.EnsureConversationHistoryFolderExistsAsync();
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to ensure conversation history folder exists for user with email address '{0}' as the underlying services have been disposed. See the exception for details.", exception, emailAddress);
                this.CompleteInitializationWithException(exception);
                return;
            }
            catch (ExchangeRequestException exception)
            {
                Logger.Warn("Handling failure to ensure conversation history folder exists by continuing with initialization of Exchange services for user with email address '{0}'. See the exception for details.", exception, emailAddress);
            }

            lock (this.stateLock)
            {
                Logger.Info("Initialized exchange services for user with email address '{0}'.", emailAddress);
                // Reaching Initialized marks success. AssertInitialized admits operations
                // only in this state, and the task completes under the same lock, so callers see
                // the state and the result together.
                this.stateMachine.Transition(ExchangeServicesCoordinatorState.Initialized);
                // SetResult completes the task held by every caller that started or joined this
                // run.
                this.initializationTaskCompletionSource.SetResult(null);
            }
        }

        /// <summary>
        /// Performs the autodiscovery and binding.
        /// </summary>
        /// <returns>A task about notification.</returns>
        private async Task PerformAutodiscoveryAndBindingAsync()
        {
            // The provider resolves the services URL from the email address. Its exceptions
            // propagate to DoInitialize, which decides which of them are fatal.
            var resolutionResult = await this.exchangeServicesUrlProvider.GetExchangeServicesUrlAsync(this.EmailAddress);
            var exchangeServicesUrl = resolutionResult.ExchangeServicesUrl;

            // All three clients are bound to the same URL and address; the proxy takes the address
            // first, while the photo client takes the URL first.
            this.wrappedExchangeServiceProxy.Initialize(this.EmailAddress, exchangeServicesUrl);
            this.userPhotoClient.Initialize(exchangeServicesUrl, this.EmailAddress);
            this.exchangeServerVersionResolver.Initialize(exchangeServicesUrl);
            // The URL is published only after all three bindings return without throwing.
            this.ExchangeServicesUrl = exchangeServicesUrl;

            Logger.Info(
                "Successfully performed autodiscovery and bound Exchange Services for user email '{0}' to Exchange services URL '{1}' with diagnostics '{2}'.",
                this.EmailAddress,
                exchangeServicesUrl,
                resolutionResult.DiagnosticBundle);
        }

        /// <summary>
        /// Transitions the state to the initial state and completes the initialization task completion source with the provided exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        private void CompleteInitializationWithException(Exception exception)
        {
            // This lock is the one InitializeAsync takes, so the state reset, the fault and the
            // swap happen together. A new caller either joins before the fault and sees it, or
            // arrives after the swap and starts a new run.
            lock (this.stateLock)
            {
                this.stateMachine.Transition(ExchangeServicesCoordinatorState.InitialState);
                // Callers already holding this task observe the exception when they await it.
                this.initializationTaskCompletionSource.SetException(exception);
                // A fresh source is installed so that the next InitializeAsync, which can again
                // move from InitialState to Initializing, receives a task that is not already
                // faulted.
                this.initializationTaskCompletionSource = new TaskCompletionSource<object>();
            }
        }

        /// <summary>
        /// Asserts this instance has not been disposed.
        /// </summary>
        /// <param name="operationDescription">The operation description.</param>
        /// <exception cref="ArgumentNullException">Thrown when the provided operationDescription value is <c>null</c>.</exception>
        /// <exception cref="ArgumentOperationException">Thrown when the provided operationDescription value is empty.</exception>
        private void AssertNotDisposed(string operationDescription)
        {
            AssertionHelper.NotNullOrEmpty(operationDescription, nameof(operationDescription));

            // Disposed is the only state rejected here, so InitializeAsync proceeds from any other
            // state and leaves the transition to decide.
            if (this.stateMachine.State == ExchangeServicesCoordinatorState.Disposed)
            {
                throw new ObjectDisposedException($"Cannot {operationDescription} as this instance has been disposed.");
            }
        }

        /// <summary>
        /// Asserts this instance is not disposed and is initialized.
        /// </summary>
        /// <param name="operationDescription">The operation description.</param>
        /// <exception cref="ArgumentNullException">Thrown when the provided operationDescription value is <c>null</c>.</exception>
        /// <exception cref="ArgumentOperationException">Thrown when the provided operationDescription value is empty.</exception>
        private void AssertInitialized(string operationDescription)
        {
            AssertionHelper.NotNullOrEmpty(operationDescription, nameof(operationDescription));

            // Disposal is checked first, so a disposed instance reports ObjectDisposedException
            // rather than a not-initialized error.
            this.AssertNotDisposed(operationDescription);
            // Operations are allowed only while the state is Initialized. That is the state
            // entered when a run succeeds.
            if (this.stateMachine.State != ExchangeServicesCoordinatorState.Initialized)
            {
                // This is thrown in InitialState and in Initializing alike, so operations issued
                // while a run is in flight fail immediately instead of waiting for it.
                throw new InvalidOperationException($"Cannot {operationDescription} as this instance is not initialized.");
            }
        }

        /// <summary>
        /// Performs finding conversation items.
        /// </summary>
        /// <param name="targetFolderIds">The target folder IDs.</param>
        /// <param name="userId">The user ID.</param>
        /// <param name="pageView">The page view.</param>
        /// <param name="sinceDateTime">A optional since date time.</param>
        /// <returns>An async task.</returns>
        private async Task<FindConversationItemsResult> FindConversationItemsAsync(
            IEnumerable<IWrappedFolderId> targetFolderIds,
            string userId,
            WrappedIndexedPageView pageView,
            DateTimeOffset? sinceDateTime)
        {
            // Results are sorted by the converter's descending date ordering, and the response
            // shape is the ID-only one, unlike the full shape used by
            // GetConversationHistoryItemsAsync.
            var sortResults = this.exchangeServicesTypeConverter.GetDescendingDateOrdering();
            var itemResponseShape = this.exchangeServicesTypeConverter.GetIdOnlyConversationItemResponseShape();
            // The remote user filter always applies. When sinceDateTime is given, it is joined
            // with a received-since expression, and the combined expression becomes the single
            // restriction.
            var restrictionSearchExpression = this.exchangeServicesTypeConverter.GetWrappedSearchExpressionForRemoteUserId(userId);
            if (sinceDateTime != null)
            {
                var sinceSearchExpression = this.exchangeServicesTypeConverter.GetWrappedSearchExpressionForReceivedSince(sinceDateTime.Value);
                restrictionSearchExpression = this.exchangeServicesTypeConverter.JoinSearchExpressions(
                    restrictionSearchExpression,
                    sinceSearchExpression);
            }

            var restriction = this.exchangeServicesTypeConverter.GetWrappedRestrictionForSearchExpression(restrictionSearchExpression);
            var operationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Requesting finding conversation items in target folders for user '{0}' using operation ID '{1}'.", userId, operationId);

            try
            {
                var findConversationItemsResponse = await this.wrappedExchangeServiceProxy.FindItemsAsync(
                    itemResponseShape,
                    targetFolderIds,
                    restriction,
                    pageView,
                    sortResults,
                    operationId);

                // A null response or an empty message list is treated as RequestError, and only
                // the first message is examined even if more arrive.
                var findItemResponseMessage = findConversationItemsResponse?.Response?.FirstOrDefault();
                if (findItemResponseMessage == null)
                {
                    throw new ExchangeRequestException("Failed to find the conversation items for user with ID as no response was received from the exchange service.", ExchangeRequestFailureReason.RequestError, findConversationItemsResponse?.DiagnosticHeaders);
                }

                // An error class fails the search with the reason derived from the message's
                // response code, together with its text, XML and diagnostic headers.
                if (findItemResponseMessage.ResponseClass == WrappedResponseClassType.Error)
                {
                    throw new ExchangeRequestException(
                        "Failed to find the conversation items for user with IDs as an error response was received from the exchange service.",
                        this.exchangeServicesTypeConverter.ConvertResponseCodeToFailureReason(findItemResponseMessage.ResponseCode),
                        findConversationItemsResponse.DiagnosticHeaders,
                        findItemResponseMessage.ResponseCode,
                        findItemResponseMessage.MessageText,
                        findItemResponseMessage.MessageXml);
                }

                // The converter builds the result from this single message.
                var result = this.exchangeServicesTypeConverter.GetFindConversationItemResult(findItemResponseMessage);
                return result;
            }
            catch (WcfRequestException exception)
            {
                // Unlike GetConversationHistoryItemsAsync, this method does not catch
                // ArgumentException or FormatException, so those propagate unchanged from the
                // converter or proxy.
                throw new ExchangeRequestException(
                    "Failed to find the conversation items for user with ID '" + userId + "' as there was an error communicating with the exchange services. See the inner exception for details.",
                    this.exchangeServicesTypeConverter.ConvertWcfExceptionToFailureReason(exception),
                    null,
                    exception);
            }
            catch (ObjectDisposedException exception)
            {
                // Disposal again becomes InvalidOperationException, with the user ID included in
                // the message.
                throw new InvalidOperationException(
                    "Failed to find the conversation items for user with ID '" + userId + "' as the exchange services proxy has been disposed. See the inner exception for details.",
                    exception);
            }
            catch (TimeoutException exception)
            {
                throw new ExchangeRequestException(
                    "Failed to find the conversation items for user with ID '" + userId + "' as the operation has timed out. See the inner exception for details.",
                    ExchangeRequestFailureReason.Infrastructure,
                    null,
                    exception);
            }
            catch (WrappedExchangeOperationException exception)
            {
                throw new ExchangeRequestException(
                    "Failed to find the conversation items for user with ID '" + userId + "' as there was an error processing the exchange services response. See the inner exception for details.",
                    ExchangeRequestFailureReason.RequestError,
                    null,
                    exception);
            }
        }

        /// <summary>
        /// Gets the conversation history folder ID.
        /// </summary>
        /// <param name="operationDescription">The operation description.</param>
        /// <returns>The folder ID.</returns>
        /// <exception cref="ExchangeRequestException">Thrown when the conversation history folder ID is not known.</exception>
        private IWrappedFolderId GetConversationHistoryFolderId(string operationDescription)
        {
            try
            {
                // The folder manager throws InvalidOperationException while its folder ID is
                // unresolved, and that is turned into a FolderNotKnown request error that names
                // the operation.
                return this.conversationHistoryFolderManager.FolderId;
            }
            catch (InvalidOperationException exception)
            {
                throw new ExchangeRequestException(
                    "Cannot " + operationDescription + " as the conversation history folder is not known. First ensure the conversation history folder exists.",
                    ExchangeRequestFailureReason.FolderNotKnown,
                    null,
                    exception);
            }
        }

        /// <summary>
        /// Gets the missed conversation history folder ID.
        /// </summary>
        /// <param name="operationDescription">The operation description.</param>
        /// <returns>The folder ID.</returns>
        /// <exception cref="ExchangeRequestException">Thrown when the missed conversations folder ID is not known.</exception>
        private IWrappedFolderId GetMissedConversationHistoryFolderId(string operationDescription)
        {
            try
            {
                // This follows the same translation as the history folder, but for the missed
                // conversations folder manager.
                return this.missedConversationsFolderManager.FolderId;
            }
            catch (InvalidOperationException exception)
            {
                throw new ExchangeRequestException(
                    "Cannot " + operationDescription + " as the missed conversations folder is not known. First ensure the missed conversations folder exists.",
                    ExchangeRequestFailureReason.FolderNotKnown,
                    null,
                    exception);
            }
        }

        /// <summary>
        /// Asserts the conversation history is accessible, i.e. the conversation history folder ID is known.
        /// </summary>
        /// <param name="operationDescription">The operation description.</param>
        private void AssertConversationHistoryIsAccessible(string operationDescription)
        {
            // The call is made only for the exception it may throw; the returned ID is discarded.
            this.GetConversationHistoryFolderId(operationDescription);
        }

        /// <summary>
        /// Stores the provided conversation item.
        /// </summary>
        /// <param name="targetFolderId">The target folder ID.</param>
        /// <param name="conversationItem">The conversation item.</param>
        /// <returns>A task to await.</returns>
        private async Task<string> StoreConversationItemAsync(
            IWrappedFolderId targetFolderId,
            AbstractConversationItem conversationItem)
        {
            AssertionHelper.NotNull(conversationItem, nameof(conversationItem));

            var operationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Requesting creation of new message item with subject '{0}' using operation ID '{1}'.", conversationItem.Subject, operationId);
            // History and missed items both go through the same converter call, since each is
            // passed here as an AbstractConversationItem.
            var wrappedMessageItem = this.exchangeServicesTypeConverter.GetWrappedMessageItem(conversationItem);
            // SaveOnly creates the message in the target folder without sending it, and the
            // wrapper rejects an error response before the item ID is read.
            var createConversationItemResponse = await this.ExecuteAndWrapErrorsAsync(
                "store conversation item",
                proxy => proxy.CreateItemAsync(WrappedMessageDisposition.SaveOnly, targetFolderId, wrappedMessageItem, operationId));

            // Only the first created item is read. A missing item or missing ID gives null, which
            // is reported as RequestError with the response's diagnostic headers.
            var itemId = this.exchangeServicesTypeConverter.GetItemId(createConversationItemResponse.Response.Items.FirstOrDefault());
            if (itemId == null)
            {
                throw new ExchangeRequestException(
                    "Failed to store conversation item as the exchange service did not return the item ID.",
                    ExchangeRequestFailureReason.RequestError,
                    createConversationItemResponse.DiagnosticHeaders);
            }

            return itemId;
        }

        /// <summary>
        /// Executes the provided <paramref name="requestFunc"/> against the exchange web service proxy and wraps any errors that occurs as <see cref="ExchangeRequestException"/> or <see cref="InvalidOperationException"/>.
        /// </summary>
        /// <typeparam name="TResponse">The response type.</typeparam>
        /// <param name="requestDescription">The request description.</param>
        /// <param name="requestFunc">The request func.</param>
        /// <returns>The response.</returns>
        private async Task<ExchangeResponse<TResponse>> ExecuteAndWrapErrorsAsync<TResponse>(
            string requestDescription,
            Func<IWrappedExchangeWebServiceProxy, Task<ExchangeResponse<TResponse>>> requestFunc)
            where TResponse : WrappedResponseMessage
        {
            try
            {
                // The lambda receives the proxy field, so each single-message request shares this
                // error mapping without touching the proxy directly.
                var response = await requestFunc(this.wrappedExchangeServiceProxy);
                // These responses carry exactly one message, unlike the batched GetItem and
                // FindItem calls, which inspect their message lists themselves.
                if (response.Response.ResponseClass == WrappedResponseClassType.Error)
                {
                    // The diagnostic headers, response code, text and XML are carried into the
                    // exception, whereas the transport catches below have no response and pass
                    // null headers.
                    throw new ExchangeRequestException(
                        "Failed to " + requestDescription + " as an error response was received from the exchange service.",
                        this.exchangeServicesTypeConverter.ConvertResponseCodeToFailureReason(response.Response.ResponseCode),
                        response.DiagnosticHeaders,
                        response.Response.ResponseCode,
                        response.Response.MessageText,
                        response.Response.MessageXml);
                }

                return response;
            }
            catch (WcfRequestException exception)
            {
                // The failure reason for a WCF transport error comes from the converter, so
                // callers can tell its kinds apart.
                throw new ExchangeRequestException(
                    "Failed to " + requestDescription + " as there was an error communicating with the exchange services. See the inner exception for details.",
                    this.exchangeServicesTypeConverter.ConvertWcfExceptionToFailureReason(exception),
                    null,
                    exception);
            }
            catch (WrappedExchangeOperationException exception)
            {
                throw new ExchangeRequestException(
                    "Failed to " + requestDescription + " as there was an error processing the exchange service response. See the inner exception for details.",
                    ExchangeRequestFailureReason.RequestError,
                    null,
                    exception);
            }
            catch (ObjectDisposedException exception)
            {
                // Disposal is reported as InvalidOperationException so callers can tell it apart
                // from request failures.
                throw new InvalidOperationException(
                    "Failed to " + requestDescription + " as the exchange services proxy has been disposed. See the inner exception for details.",
                    exception);
            }
            catch (TimeoutException exception)
            {
                // A timeout is classed as Infrastructure, not RequestError.
                throw new ExchangeRequestException(
                    "Failed to " + requestDescription + " as the operation has timed out. See the inner exception for details.",
                    ExchangeRequestFailureReason.Infrastructure,
                    null,
                    exception);
            }
        }
        #endregion
    }
}
