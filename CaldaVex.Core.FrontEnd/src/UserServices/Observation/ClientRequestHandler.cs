/*
 * Receives client requests raised by the persistent connection's RequestReceived event, validates
 * them, drops any whose request ID is not above the highest one accepted so far, and dispatches
 * each remaining request by its concrete type. Most request types are passed unchanged to the
 * observation policies manager's request policy. Call and multiparty chat actions go straight to
 * the session model's collections through SafeExecuteModelAction, which logs model-state failures
 * instead of throwing. Subscription changes, conversation moves and push token updates run as
 * one-off tasks. The three search request types are awaited on their search managers and the
 * result is forwarded through the persistent response manager. The handler is attached in the
 * constructor and detached in Dispose, and apart from the disposal flag, highestRequestId is the
 * only state that changes between requests.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Search;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// A class encapsulating the handling of client requests and content sent by the client device.
    /// </summary>
    internal sealed class ClientRequestHandler : IClientRequestHandler
    {
        #region Fields

        private readonly IClientRequestValidator clientRequestValidator;
        private readonly IObservationPoliciesManager observationPoliciesManager;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly ISessionModel sessionModel;
        private readonly IPersistentResponseManager persistentResponseManager;
        private readonly IPushResponseManager pushResponseManager;
        /// <summary>
        /// May be null, in which case the constructor does not require a push token policy; it is
        /// passed as is to UpdatePushTokenTask.
        /// </summary>
        private readonly IPushConnectionFactory pushConnectionFactory;
        private readonly IPushTokenPolicy pushTokenPolicy;
        private readonly IMovePrivateConversationStrategy movePrivateConversationStrategy;
        private readonly ISubscriptionProvider subscriptionProvider;
        /// <summary>
        /// The three search managers are the only dependencies this class disposes, so it treats
        /// them as owned by this handler.
        /// </summary>
        private readonly ISearchRequestManager<SearchForUsersRequest> userSearchRequestManager;
        private readonly ISearchRequestManager<SearchChatHistoryRequest> chatHistoryRequestManager;
        private readonly ISearchRequestManager<SearchForGroupsRequest> groupSearchRequestManager;
        private readonly IPersistentConnection persistentConnection;
        /// <summary>
        /// Guards Dispose so that detaching the event and disposing the search managers happen at
        /// most once.
        /// </summary>
        private readonly ConcurrentFlag disposalFlag;

        /// <summary>
        /// Highest request ID accepted so far, starting at 0; a request is handled only if its ID
        /// is strictly greater, so the first accepted ID must be at least 1.
        /// </summary>
        private int highestRequestId;

        #endregion

        #region Construction

        /// <summary>
        /// All dependencies except the push connection factory and push token policy are asserted
        /// non-null. The handler subscribes to the connection's RequestReceived event before
        /// returning, so requests can arrive as soon as construction finishes.
        /// </summary>
        public ClientRequestHandler(
            IObservationPoliciesManager observationPoliciesManager,
            ISubscriptionManager subscriptionManager,
            ISynchronizationManager synchronizationManager,
            ISessionModel sessionModel,
            IPersistentResponseManager persistentResponseManager,
            IPushResponseManager pushResponseManager,
            IPushConnectionFactory pushConnectionFactory,
            IPushTokenPolicy pushTokenPolicy,
            IMovePrivateConversationStrategy movePrivateConversationStrategy,
            ISubscriptionProvider subscriptionProvider,
            IClientRequestValidator clientRequestValidator,
            IPersistentConnection persistentConnection,
            ISearchRequestManager<SearchForUsersRequest> userSearchRequestManager,
            ISearchRequestManager<SearchChatHistoryRequest> chatHistoryRequestManager,
            ISearchRequestManager<SearchForGroupsRequest> groupSearchRequestManager)
        {
            AssertionHelper.NotNull(observationPoliciesManager, "observationPoliciesManager");
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(synchronizationManager, "synchronizationManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(persistentResponseManager, "persistentResponseManager");
            AssertionHelper.NotNull(pushResponseManager, "pushResponseManager");
            AssertionHelper.NotNull(movePrivateConversationStrategy, "movePrivateConversationStrategy");
            AssertionHelper.NotNull(subscriptionProvider, "subscriptionProvider");
            AssertionHelper.NotNull(clientRequestValidator, "clientRequestValidator");
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");
            AssertionHelper.NotNull(userSearchRequestManager, "userSearchRequestManager");
            AssertionHelper.NotNull(chatHistoryRequestManager, "chatHistoryRequestManager");
            AssertionHelper.NotNull(groupSearchRequestManager, "groupSearchRequestManager");
            
            // The push token policy is required only when a push connection factory is supplied;
            // with no factory, both may be null.
            if (pushConnectionFactory != null)
            {
                AssertionHelper.NotNull(pushTokenPolicy, "pushTokenPolicy");
            }

            this.observationPoliciesManager = observationPoliciesManager;
            this.subscriptionManager = subscriptionManager;
            this.synchronizationManager = synchronizationManager;
            this.sessionModel = sessionModel;
            this.persistentResponseManager = persistentResponseManager;
            this.pushResponseManager = pushResponseManager;
            this.pushConnectionFactory = pushConnectionFactory;
            this.pushTokenPolicy = pushTokenPolicy;
            this.movePrivateConversationStrategy = movePrivateConversationStrategy;
            this.subscriptionProvider = subscriptionProvider;
            this.clientRequestValidator = clientRequestValidator;
            this.userSearchRequestManager = userSearchRequestManager;
            this.chatHistoryRequestManager = chatHistoryRequestManager;
            this.groupSearchRequestManager = groupSearchRequestManager;
            this.persistentConnection = persistentConnection;

            // From here on the connection holds a reference to this handler through the event
            // until Dispose detaches it.
            RegisterEventHandlers();

            disposalFlag = new DisposalFlag("Client Request Handler");
        }

        /// <summary>
        /// Detaches from the connection first and then disposes the search managers. Other injected
        /// dependencies are left alone, and calls after the first return immediately.
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only for the first caller; every later call takes the early return.
            if (!disposalFlag.TrySet())
            {
                return;
            }
            // Detaching before disposing the search managers keeps newly received requests from
            // reaching managers that are being disposed.
            UnregisterEventHandlers();
            
            // Search managers are disposed in a fixed order: user, then chat history, then group.
            userSearchRequestManager.Dispose();
            chatHistoryRequestManager.Dispose();
            groupSearchRequestManager.Dispose();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Runs a model action and turns three known failure kinds into error log entries, so one
        /// failed model operation does not end request handling. The description is built from the
        /// state only when an exception is caught. Exceptions of any other type propagate to the
        /// caller's catch in OnRequestReceived.
        /// </summary>
        private static void SafeExecuteModelAction<TModel, TState>(Func<TState, string> descriptionFactory, Action<TModel, TState> action, TModel model, TState state)
        {
            try
            {
                // The model and state are passed in rather than captured, so each call site
                // supplies its own collection and request.
                action.Invoke(model, state);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to {0} because the model state is invalid. See the exception for details.",
                    ex, descriptionFactory(state));
            }
            catch (ObjectDisposedException ex)
            {
                // ObjectDisposedException derives from InvalidOperationException, so this catch
                // has to come before the InvalidOperationException catch to be reached.
                Logger.Error(
                    "Failed to {0} because the model is disposed. See the exception for details.",
                    ex, descriptionFactory(state));
            }
            catch (InvalidOperationException ex)
            {
                // Covers any other InvalidOperationException raised by the model, such as an
                // operation that is not allowed in its current state.
                Logger.Error(
                    "Failed to {0} because the model is not in a state that can perform the operation. See the exception for details.",
                    ex, descriptionFactory(state));
            }
        }

        #endregion

        #region Client Request Handler Functionality

        /// <summary>
        /// Handles one incoming request. The method is async void because it is an event handler,
        /// so callers cannot await it. The completion handle is signalled first. The request is
        /// then validated and checked against the request ID order, and finally dispatched by type.
        /// Every exception from dispatch, including those from the awaited searches, is caught and
        /// logged at the end.
        /// </summary>
        private async void OnRequestReceived(object sender, RequestReceivedEventArgs requestReceivedEventArgs)
        {
            // Grab request and results and sign off completion of handling request.
            var request = requestReceivedEventArgs.Request;
            Logger.Verbose("Beginning handling of request '{0}' from device for session '{1}' by declaring handling of request as completed.", request, sessionModel.SessionId);
            // Signalling completion before any work means the connection does not wait for
            // validation, dispatch or the awaited searches below.
            requestReceivedEventArgs.CompletionHandle.SetAsCompleted();

            // Verify incoming data validity.
            try
            {
                // Throws a ValidationException with client request error codes when the request
                // fails validation; a failed request is logged and dropped.
                ValidityAssertionHelper.AssertDataValid(clientRequestValidator, requestReceivedEventArgs.Request, "client request validation");
            }
            catch (ValidationException<ClientRequestValidationErrorCode> ex)
            {
                Logger.Error("Failed to validate incoming client request '{0}'. See the exception for details. Handling of the request will be abandoned.", ex, request);
                // Rejected requests return before the ID check, so they never raise
                // highestRequestId.
                return;
            }

            // Ensure that we are handling a request with a hight ID.
            if (highestRequestId >= request.IncomingRequestId)
            {
                // Equal IDs are rejected as well: with highestRequestId at 5, a request with ID 5
                // or 3 is ignored, while ID 7 is handled and raises the highest to 7.
                Logger.Warn("Ignoring request '{0}' from device for session '{1}' as the request ID '{2}' is lower than the highest received request ID '{3}'.", request, sessionModel.SessionId, request.IncomingRequestId, highestRequestId);
                return;
            }
            // Updated before dispatch, so the ID counts as used even if handling below fails.
            highestRequestId = request.IncomingRequestId;

            // Then git with the nasty stuff.
            try
            {
                // Pattern matches on the concrete request type. Each case either forwards to the
                // request policy, calls the session model through SafeExecuteModelAction, runs a
                // task, or awaits a search.
                switch (request)
                {
                    case AcceptChatRequest acceptChatRequest:
                        // Policy cases forward the typed request unchanged; the request policy
                        // decides how to act on it.
                        observationPoliciesManager.RequestPolicy.Handle(acceptChatRequest);
                        break;
                    case AcceptVoiceCallRequest acceptVoiceCallRequest:
                        // Accept and reject call the session's call collection with the request's
                        // CallId; model-state failures are logged by the helper and not rethrown.
                        SafeExecuteModelAction<ICallModelCollection, AcceptVoiceCallRequest>(
                            r => "accept voice call with ID '" + r.CallId + "'",
                            (calls, r) => calls.AcceptCall(r.CallId),
                            sessionModel.Calls, acceptVoiceCallRequest);
                        break;
                    case AddContactRequest addContactRequest:
                        observationPoliciesManager.RequestPolicy.Handle(addContactRequest);
                        break;
                    case ChangeSubscriptionRequest changeSubscriptionRequest:
                        // Bundles the subscription update and its synchronization ID with the
                        // subscription, synchronization and response dependencies, and runs the
                        // task immediately.
                        new ChangeSubscriptionsTask(subscriptionManager, changeSubscriptionRequest.Update, sessionModel, synchronizationManager, subscriptionProvider, persistentResponseManager, changeSubscriptionRequest.SynchronizationId).Run();
                        break;
                    case ClearGroupAliasRequest clearGroupAliasRequest:
                        observationPoliciesManager.RequestPolicy.Handle(clearGroupAliasRequest);
                        break;
                    case CloseMultipartyChatRequest closeMultipartyChatRequest:
                        // The state here is only the chat ID string rather than the whole request,
                        // so both the description and the action receive the ID.
                        SafeExecuteModelAction<IMultipartyChatModelCollection, string>(
                            multipartyChatId => "close multiparty chat " + multipartyChatId,
                            (multipartyChats, multipartyChatId) => multipartyChats.CloseMultipartyChat(multipartyChatId),
                            sessionModel.MultipartyChats, closeMultipartyChatRequest.MultipartyChatId);
                        break;
                    case CreateMultipartyChatRequest createMultipartyChatRequest:
                        SafeExecuteModelAction<IMultipartyChatModelCollection, CreateMultipartyChatRequest>(
                            r => "create multiparty chat with ID '" + r.MultipartyChatId + "'",
                            (multipartyChats, r) => multipartyChats.CreateMultipartyChat(r.MultipartyChatId, r.Subject, r.UserIds),
                            sessionModel.MultipartyChats, createMultipartyChatRequest);
                        break;
                    case EndVoiceCallRequest endVoiceCallRequest:
                        observationPoliciesManager.RequestPolicy.Handle(endVoiceCallRequest);
                        break;
                    case EscalateMultipartyChatRequest escalateMultipartyChatRequest:
                        SafeExecuteModelAction<IMultipartyChatModelCollection, EscalateMultipartyChatRequest>(
                            r => "escalate multiparty chat with ID '" + r.MultipartyChatId + "'",
                            (multipartyChats, r) => multipartyChats.EscalateMultipartyChat(r.PrivateChatId, r.MultipartyChatId, r.Subject, r.UsersIds),
                            sessionModel.MultipartyChats, escalateMultipartyChatRequest);
                        break;
                    case GetMentionsRequest getMentionsRequest:
                        observationPoliciesManager.RequestPolicy.Handle(getMentionsRequest);
                        break;
                    case GetHashtagsRequest getHashtagsRequest:
                        observationPoliciesManager.RequestPolicy.Handle(getHashtagsRequest);
                        break;
                    case JoinGroupRequest joinGroupRequest:
                        observationPoliciesManager.RequestPolicy.Handle(joinGroupRequest);
                        break;
                    case JoinMultipartyChatRequest joinMultipartyChatRequest:
                        SafeExecuteModelAction<IMultipartyChatModelCollection, JoinMultipartyChatRequest>(
                            r => "join multiparty chat with ID '" + r.MultipartyChatId + "'",
                            (multipartyChats, r) => multipartyChats.JoinMultipartyChat(r.MultipartyChatId),
                            sessionModel.MultipartyChats, joinMultipartyChatRequest);
                        break;
                    case InviteMultipartyChatUsersRequest inviteMultipartyChatUsersRequest:
                        // Uses the session's multiparty chat participants collection rather than
                        // the chat collection, passing the chat ID and the user IDs to invite.
                        SafeExecuteModelAction<IMultipartyChatParticipantsModelCollection, InviteMultipartyChatUsersRequest>(
                            r => "invite users to multiparty chat with ID '" + r.MultipartyChatId + "'",
                            (multipartyChatParticipants, r) => multipartyChatParticipants.InviteMultipartyChatUsers(inviteMultipartyChatUsersRequest.MultipartyChatId, inviteMultipartyChatUsersRequest.UserIds),
                            sessionModel.MultipartyChatParticipants, inviteMultipartyChatUsersRequest);
                        break;
                    case LeaveGroupRequest leaveGroupRequest:
                        observationPoliciesManager.RequestPolicy.Handle(leaveGroupRequest);
                        break;
                    case LogOffRequest logOffRequest:
                        // Log-off goes directly to the session state, with no policy or helper
                        // around it; any exception reaches the outer catch.
                        sessionModel.SessionState.LogOff();
                        break;
                    case MarkAsReadRequest markAsReadRequest:
                        observationPoliciesManager.RequestPolicy.Handle(markAsReadRequest);
                        break;
                    case MovePrivateConversationRequest movePrivateConversationRequest:
                        long newSourceTimestamp = 0;
                        // Keeps only message IDs that parse as long and yields their parsed values
                        // through the shared variable; for "12", "x", "40" the sequence yields 12
                        // and 40. The query is lazy and is evaluated when the task enumerates it.
                        var messageIdsToMove = movePrivateConversationRequest.MessageIds.Where(str => long.TryParse(str, out newSourceTimestamp)).Select(_ => newSourceTimestamp);
                        // The task receives the source conversation, the target group, the parsed
                        // IDs and the move strategy, and is run at once.
                        new MovePrivateConversationTask(
                            movePrivateConversationRequest.SourceConversationId,
                            movePrivateConversationRequest.TargetGroupId,
                            messageIdsToMove,
                            movePrivateConversationStrategy).Run();
                        break;
                    case NotifyComposingRequest notifyComposingRequest:
                        observationPoliciesManager.RequestPolicy.Handle(notifyComposingRequest);
                        break;
                    case NotifyNotComposingRequest notifyNotComposingRequest:
                        observationPoliciesManager.RequestPolicy.Handle(notifyNotComposingRequest);
                        break;
                    case OpenPrivateChatRequest openPrivateChatRequest:
                        observationPoliciesManager.RequestPolicy.Handle(openPrivateChatRequest);
                        break;
                    case RejectVoiceCallRequest rejectVoiceCallRequest:
                        SafeExecuteModelAction<ICallModelCollection, RejectVoiceCallRequest>(
                            r => "reject voice call with ID '" + r.CallId + "'",
                            (calls, r) => calls.RejectCall(r.CallId),
                            sessionModel.Calls, rejectVoiceCallRequest);
                        break;
                    case RemoveContactRequest removeContactRequest:
                        observationPoliciesManager.RequestPolicy.Handle(removeContactRequest);
                        break;
                    case RemovePrivateChatRequest removePrivateChatRequest:
                        observationPoliciesManager.RequestPolicy.Handle(removePrivateChatRequest);
                        break;
                    case RenegotiateVoiceCallRequest renegotiateVoiceCallRequest:
                        observationPoliciesManager.RequestPolicy.Handle(renegotiateVoiceCallRequest);
                        break;
                    case SearchChatHistoryRequest searchChatHistoryRequest:
                        // Awaits the chat history search, passing the request's ChatId and
                        // SearchId as the extra arguments that the user and group searches leave
                        // null.
                        var chatHistoryResponse = await chatHistoryRequestManager.SearchAsync(searchChatHistoryRequest, searchChatHistoryRequest.ChatId, searchChatHistoryRequest.SearchId);
                        if (chatHistoryResponse != null)
                        {
                            switch (chatHistoryResponse)
                            {
                                case ErrorResponse errorResponse:
                                    persistentResponseManager.SendPersistentResponse(errorResponse);
                                    break;
                                case HistorySearchResponse chatHistoryResponseMessage:
                                    // History results first have their metadata flushed through
                                    // the subscription manager and are then sent; error responses
                                    // are sent as they are.
                                    subscriptionManager.FlushHistorySearchResponseMetadata(chatHistoryResponseMessage);
                                    persistentResponseManager.SendPersistentResponse(chatHistoryResponseMessage);
                                    break;
                                default:
                                    // A response of any other type is logged and not sent to the
                                    // client.
                                    Logger.Error("Ignoring sending chat history search response as the response type '{0}' was not recognized.", chatHistoryResponse.GetType());
                                    break;
                            }
                        }
                        else
                        {
                            // A null result sends nothing to the client; only this warning is
                            // recorded.
                            Logger.Warn("Handling search chat history request with search term '{0}' in conversation '{1}' yielded no persistent response.", searchChatHistoryRequest.SearchCriteria, searchChatHistoryRequest.ChatId);
                        }
                        break;
                    case SearchForGroupsRequest searchForGroupsRequest:
                        // Group and user searches pass null for both extra arguments and accept
                        // only a directory response or an ErrorResponse for sending.
                        var groupResponse = await groupSearchRequestManager.SearchAsync(searchForGroupsRequest, null, null);
                        if (groupResponse != null)
                        {
                            switch (groupResponse)
                            {
                                case GroupDirectoryResponse directoryResponse:
                                case ErrorResponse _:
                                    // Both accepted types go out through the same persistent
                                    // response call, without any further processing.
                                    persistentResponseManager.SendPersistentResponse(groupResponse);
                                    break;
                                default:
                                    Logger.Error("Ignoring sending user search response as the response type '{0}' was not recognized.", groupResponse.GetType());
                                    break;
                            }
                        }
                        else
                        {
                            Logger.Warn("Handling groups search request with search term '{0}' yielded no persistent response.", searchForGroupsRequest.Name);
                        }
                        break;
                    case SearchForUsersRequest searchForUsersRequest:
                        // Awaited like the other searches; an exception thrown while awaiting is
                        // caught by the outer handler.
                        var userResponse = await userSearchRequestManager.SearchAsync(searchForUsersRequest, null, null);
                        if (userResponse != null)
                        {
                            switch (userResponse)
                            {
                                case UserDirectoryResponse directoryResponse:
                                case ErrorResponse _:
                                    persistentResponseManager.SendPersistentResponse(userResponse);
                                    break;
                                default:
                                    Logger.Error("Ignoring sending user search response as the response type '{0}' was not recognized.", userResponse.GetType());
                                    break;
                            }
                        }
                        else
                        {
                            // A null user search result is logged with the search term, and
                            // nothing is sent to the client.
                            Logger.Warn("Handling user search request with search term '{0}' yielded no persistent response.", searchForUsersRequest.SearchTerm);
                        }
                        break;
                    case SendMessageRequest sendMessageRequest:
                        observationPoliciesManager.RequestPolicy.Handle(sendMessageRequest);
                        break;
                    case SendVoiceCallAnswerRequest sendVoiceCallAnswerRequest:
                        observationPoliciesManager.RequestPolicy.Handle(sendVoiceCallAnswerRequest);
                        break;
                    case SetClientPreferencesRequest setClientPreferencesRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setClientPreferencesRequest);
                        break;
                    case SetFavouritesRequest setFavouritesRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setFavouritesRequest);
                        break;
                    case SetFoldersRequest setFoldersRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setFoldersRequest);
                        break;
                    case SetGroupAliasRequest setGroupAliasRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setGroupAliasRequest);
                        break;
                    case SetHistoryStateRequest setHistoryStateRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setHistoryStateRequest);
                        break;
                    case SetNotificationPreferenceRequest setNotificationPreferenceRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setNotificationPreferenceRequest);
                        break;
                    case SetPresenceRequest setPresenceRequest:
                        observationPoliciesManager.RequestPolicy.Handle(setPresenceRequest);
                        break;
                    case StartVoiceCallRequest startVoiceCallRequest:
                        observationPoliciesManager.RequestPolicy.Handle(startVoiceCallRequest);
                        break;
                    case SyncDesktopGroupsRequest syncDesktopGroupsRequest:
                        observationPoliciesManager.RequestPolicy.Handle(syncDesktopGroupsRequest);
                        break;
                    case UpdatePushTokenRequest updatePushTokenRequest:
                        // The push connection factory and push token policy are passed as stored,
                        // and the factory may be null as the constructor allows.
                        new UpdatePushTokenTask(pushResponseManager, pushConnectionFactory, sessionModel, pushTokenPolicy, updatePushTokenRequest.DevicePushToken).Run();
                        break;
                    default:
                        // Request types with no matching case are logged and dropped; the ID check
                        // above has already recorded their ID.
                        Logger.Error("Cannot process unrecognized request '{0}' from device with session '{1}'.", request, sessionModel.SessionId);
                        break;
                }
            }
            catch (Exception ex)
            {
                // This catch keeps exceptions from leaving the async void method, where they would
                // otherwise be rethrown on the synchronization context.
                Logger.Error("Failed to handle request '{0}' from device for session '{1}'. See the exception for details.", ex, request, sessionModel.SessionId);
            }
        }
        #endregion
        #region Events Handlers

        /// <summary>
        /// Called once, from the constructor.
        /// </summary>
        private void RegisterEventHandlers()
        {
            persistentConnection.RequestReceived += OnRequestReceived;
        }

        /// <summary>
        /// Called only from Dispose, once the disposal flag has been set.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            persistentConnection.RequestReceived -= OnRequestReceived;
        }

        #endregion
    }
}
