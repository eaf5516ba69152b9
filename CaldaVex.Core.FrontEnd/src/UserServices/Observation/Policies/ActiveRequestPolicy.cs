using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using ChatType = CaldaVex.Core.Collaboration.Model.ChatType;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Logical encapsulation of the logic in handling active scenario requests.
    /// </summary>
    internal sealed class ActiveRequestPolicy : BaseRequestPolicy
    {
        /// <summary>
        /// The connector for interacting with the server.
        /// </summary>
        private readonly ICoupledConnector<IConnector, Collaboration.Connectors.IConnector> connector;

        /// <summary>
        /// The response manager for storing persistent responses.
        /// </summary>
        private readonly IPersistentResponseManager responseManager;

        /// <summary>
        /// The user info manager for obtaining user information to send over the API.
        /// </summary>
        private readonly IUserInfoManager userInfoManager;
        
        /// <summary>
        /// The synchronization manager for managing synchronizations.
        /// </summary>
        private readonly ISynchronizationManager synchronizationManager;

        /// <summary>
        /// The session model for interacting with the CaldaVex Account that is being negotiated,
        /// </summary>
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// The sendable mentions provider for searching users that can be mentioned in one or more chats.
        /// </summary>
        private readonly ISendableMentionsProvider sendableMentionsProvider;

        /// <summary>
        /// The sendable hashtags provider for searching hashtags that are known by the session.
        /// </summary>
        private readonly ISendableHashtagsProvider sendableHashtagsProvider;

        /// <summary>
        /// The command manager that holds preferences.
        /// </summary>
        private readonly ICommandManager commandManager;

        /// <summary>
        /// The chat type resolver for providing the chat type based on the chat ID.
        /// </summary>
        private readonly IChatTypeResolver chatTypeResolver;
        
        /// <summary>
        /// Initialize the policy with given arguments.
        /// </summary>
        /// <param name="connector"> The connector to interact with the CaldaVex Account within the session. </param>
        /// <param name="responseManager"> The response manager to send responses to the front-end. </param>
        /// <param name="userInfoManager"> The user info manager to obtain user information to send over the API. </param>
        /// <param name="synchronizationManager"> The synchronization manager for managing synchronizations. </param>
        /// <param name="sessionModel"> The session model to manage and interact with the CaldaVex Account state. </param>
        /// <param name="commandManager"> The command manager that holds preferences. </param>
        /// <param name="sendableMentionsProvider"> The sendable mentions provider for searching users that can be mentioned in one or more chats. </param>
        /// <param name="sendableHashtagsProvider"> The sendable hashtags provider for searching hashtags that are known by the session. </param>
        /// <param name="messageIdManager"> The manager responsible for associating message IDs to conversations IDs. </param>
        /// <param name="chatTypeResolver"> The provider for getting the chat type base on a chat ID. </param>
        public ActiveRequestPolicy(
            ICoupledConnector<IConnector, Collaboration.Connectors.IConnector> connector,
            IPersistentResponseManager responseManager,
            IUserInfoManager userInfoManager,
            ISynchronizationManager synchronizationManager,
            ISessionModel sessionModel,
            ICommandManager commandManager,
            ISendableMentionsProvider sendableMentionsProvider,
            ISendableHashtagsProvider sendableHashtagsProvider,
            IMessageIdManager messageIdManager,
            IChatTypeResolver chatTypeResolver)
        {
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(synchronizationManager, "synchronizationManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(commandManager, "commandManager");
            AssertionHelper.NotNull(sendableMentionsProvider, "sendableMentionsProvider");
            AssertionHelper.NotNull(sendableHashtagsProvider, "sendableHashtagsProvider");
            AssertionHelper.NotNull(messageIdManager, "messageIdManager");
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            this.connector = connector;
            this.responseManager = responseManager;
            this.userInfoManager = userInfoManager;
            this.synchronizationManager = synchronizationManager;
            this.sessionModel = sessionModel;
            this.commandManager = commandManager;
            this.sendableMentionsProvider = sendableMentionsProvider;
            this.sendableHashtagsProvider = sendableHashtagsProvider;
            this.chatTypeResolver = chatTypeResolver;
        }

        /// <summary>
        /// Accept the passed chat request (for private chats).
        /// </summary>
        /// <param name="acceptChatRequest"> The request to accept a chat. </param>
        public override void Handle(AcceptChatRequest acceptChatRequest)
        {
            AssertionHelper.NotNull(acceptChatRequest, "acceptChatRequest");

            // The ID is read before the try so it can be included in the error log.
            string chatId = acceptChatRequest.ConversationId;

            try
            {
                // A model-state failure is logged and swallowed, so the front end receives no
                // response either way.
                this.sessionModel.PrivateChatStates.AcceptChatRequest(chatId);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to accept request for conversation '{0}' as an invalid model state was detected.",
                    ex,
                    chatId);
            }
        }

        /// <summary>
        /// Adds the contact.
        /// </summary>
        /// <param name="addContactRequest"> The request to add a contact. </param>
        public override void Handle(AddContactRequest addContactRequest)
        {
            AssertionHelper.NotNull(addContactRequest, "addContactRequest");

            try
            {
                string contactId = addContactRequest.ContactId;

                // The display name from the request is applied only when the user model is newly
                // created. An existing user keeps the name it already has.
                if (!this.sessionModel.Users.UserExists(contactId))
                {
                    this.sessionModel.Users.AddUser(contactId);
                    this.sessionModel.Users.GetModel(contactId)
                        .UpdateDisplayName(addContactRequest.ContactUserName);
                }

                this.sessionModel.Contacts.AddContact(addContactRequest.ContactId);

                // Subscribing for user info comes after the contact is added. If AddContact
                // throws, the subscription is skipped too.
                this.userInfoManager.Subscribe(addContactRequest.ContactId.ToEnumerable());
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error("Cannot process add contact request as an invalid model state was detected.", ex);
            }
        }

        /// <summary>
        /// End a voice call.
        /// </summary>
        /// <param name="endVoiceCallRequest"> The request to end a voice call. </param>
        public override void Handle(EndVoiceCallRequest endVoiceCallRequest)
        {
            AssertionHelper.NotNull(endVoiceCallRequest, "endVoiceCallRequest");
            Logger.Verbose("Handling end voice call request '{0}' by ending the call.", endVoiceCallRequest);

            try
            {
                // A request without a termination reason uses the EndCall overload that takes only
                // the call ID.
                if (endVoiceCallRequest.TerminationReason.HasValue)
                {
                    sessionModel.Calls.EndCall(
                        endVoiceCallRequest.CallId,
                        GetCallTerminationReason(endVoiceCallRequest.TerminationReason.Value));
                }
                else
                {
                    sessionModel.Calls.EndCall(endVoiceCallRequest.CallId);
                }
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Could not end the call '{0}' for session '{1}' as the call does not exist. " +
                    "See exception for details.",
                    ex,
                    endVoiceCallRequest.CallId,
                    sessionModel.SessionId);
            }
            catch (ArgumentException ex)
            {
                Logger.Error(
                    "Could not end the call '{0}' for session '{1}' as the call ID is not valid. " +
                    "See exception for details.",
                    ex,
                    endVoiceCallRequest.CallId,
                    sessionModel.SessionId);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Could not end the call '{0}' for session '{1}' as the operation is not valid in the " +
                    "current state. See exception for details.",
                    ex,
                    endVoiceCallRequest.CallId,
                    sessionModel.SessionId);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error(
                    "Could not end the call '{0}' for session '{1}' as the operation is not supported. " +
                    "See exception for details.",
                    ex,
                    endVoiceCallRequest.CallId,
                    sessionModel.SessionId);
            }
        }

        /// <summary>
        /// Reset the history state for a chat.
        /// </summary>
        /// <param name="setHistoryStateRequest"> The request to begin fetching messages from a given time. </param>
        public override void Handle(SetHistoryStateRequest setHistoryStateRequest)
        {
            AssertionHelper.NotNull(setHistoryStateRequest, "setHistoryStateRequest");

            try
            {
                string chatId = setHistoryStateRequest.ChatId;

                Logger.Verbose(
                    "Beginning handling set history state request for chat '{0}' with new history length '{1}'.",
                    setHistoryStateRequest.ChatId,
                    setHistoryStateRequest.HistoryLength);

                // GetModel for an unknown chat falls under the model-state catch below, like every
                // other failure here.
                sessionModel.ConversationMessages.GetModel(chatId)
                    .SetHistoryState(setHistoryStateRequest.HistoryLength);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to process history state request as the model state is invalid. " +
                    "See the exception for details.",
                    ex);
            }
        }

        /// <summary>
        /// Joins the group.
        /// </summary>
        /// <param name="joinGroupRequest"> The request to join a group. </param>
        public override void Handle(JoinGroupRequest joinGroupRequest)
        {
            AssertionHelper.NotNull(joinGroupRequest, "joinGroupRequest");

            // The last known name is passed along with the ID so the group can be added if it is
            // not yet known.
            string groupId = joinGroupRequest.GroupId;
            string groupName = joinGroupRequest.LastKnownGroupName;

            try
            {
                // One call both adds and joins. A failure is only logged.
                sessionModel.Groups.AddAndJoinGroup(groupId, groupName);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to process join group request as the model state is invalid. " +
                    "See the exception for details.",
                    ex);
            }
        }

        /// <summary>
        /// Opens a private chat.
        /// </summary>
        /// <param name="openPrivateChatRequest"> The request to open a private chat. </param>
        public override void Handle(OpenPrivateChatRequest openPrivateChatRequest)
        {
            AssertionHelper.NotNull(openPrivateChatRequest, "openPrivateChatRequest");
            string chatId = openPrivateChatRequest.ChatId;

            // Only user-to-user chats are opened here. A group or any other chat type returns with
            // no log and no change to the model.
            if (this.chatTypeResolver.GetChatType(chatId) != ChatType.Private)
            {
                return;
            }

            try
            {
                // For a private chat the chat ID doubles as the other user's ID. The user model is
                // created under the same key before the chat state model that refers to it.
                if (!this.sessionModel.Users.HasModel(chatId))
                {
                    Logger.Verbose(
                        "Beginning handling open private chat request for private chat '{0}' by adding user " +
                        "model as no user model currently exists.",
                        chatId);

                    this.sessionModel.Users.AddUser(chatId);
                }
                else
                {
                    Logger.Verbose(
                        "Skipping adding user before handling open private chat request for private chat '{0}' " +
                        "as a user model already exists.",
                        chatId);
                }

                if (!this.sessionModel.PrivateChatStates.HasModel(chatId))
                {
                    Logger.Verbose(
                        "Handling open private chat request for private chat '{0}' by adding and opening chat as " +
                        "no private chat model exists.",
                        chatId);

                    this.sessionModel.PrivateChatStates.AddPrivateChatStateModel(chatId);
                }
                else
                {
                    Logger.Verbose(
                        "Handling open private chat request for private chat '{0}' by opening chat as a private " +
                        "chat model already exists.",
                        chatId);
                }

                // This runs on both branches, so a chat whose state model already exists is still
                // reopened. Requesting the same open twice is harmless at this level.
                this.sessionModel.PrivateChatStates.GetModel(chatId).OpenChat();
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to accept request for conversation '{0}' as an invalid model state was detected.",
                    ex,
                    chatId);
            }
        }

        /// <summary>
        /// Gets the mentions.
        /// </summary>
        /// <param name="getMentionsRequest"> The request to get a list of potential mentions. </param>
        public override void Handle(GetMentionsRequest getMentionsRequest)
        {
            AssertionHelper.NotNull(getMentionsRequest, "getMentionsRequest");

            // Neither lookup nor send is wrapped in a try. The response repeats the chat ID and
            // search term so the front end can match it to its query.
            IEnumerable<SendableMention> sendableMentions = this.sendableMentionsProvider.GetMentions(
                getMentionsRequest.ChatId,
                getMentionsRequest.SearchTerm);

            MentionsSearchResponse response = new MentionsSearchResponse(
                getMentionsRequest.ChatId,
                getMentionsRequest.SearchTerm,
                sendableMentions);

            responseManager.SendPersistentResponse(response);
        }

        /// <summary>
        /// Gets the hashtags that can be used in the conversation provided.
        /// </summary>
        /// <param name="getHashtagsRequest"> The request to get a list of hashtags that can be formatted. </param>
        public override void Handle(GetHashtagsRequest getHashtagsRequest)
        {
            AssertionHelper.NotNull(getHashtagsRequest, "getHashtagsRequest");

            // As for mentions, the chat ID and search term are echoed back in the response so the
            // results can be matched to the query.
            IEnumerable<string> sendableHashtags = this.sendableHashtagsProvider.GetHashtags(
                getHashtagsRequest.ChatId,
                getHashtagsRequest.SearchTerm);

            HashtagsSearchResponse response = new HashtagsSearchResponse(
                getHashtagsRequest.ChatId,
                getHashtagsRequest.SearchTerm,
                sendableHashtags);

            responseManager.SendPersistentResponse(response);
        }

        /// <summary>
        /// Leaves the group.
        /// </summary>
        /// <param name="leaveGroupRequest"> The request to leave a group. </param>
        public override void Handle(LeaveGroupRequest leaveGroupRequest)
        {
            AssertionHelper.NotNull(leaveGroupRequest, "leaveGroupRequest");
            string groupId = leaveGroupRequest.GroupId;

            // No exceptions are caught here. Whatever LeaveGroup throws propagates to the caller.
            sessionModel.Groups.LeaveGroup(groupId);
        }

        /// <summary>
        /// Marks conversations as read.
        /// </summary>
        /// <param name="markAsReadRequest"> The request to mark conversations as read. </param>
        public override void Handle(MarkAsReadRequest markAsReadRequest)
        {
            AssertionHelper.NotNull(markAsReadRequest, "markAsReadRequest");

            Logger.Verbose(
                "Beginning handling mark as read request for '{0}' conversations.",
                markAsReadRequest.LastReadMessageIdsByChatId.Count);

            // Each chat has its own try, so a model-state failure on one entry is logged and the
            // remaining entries are still marked.
            foreach (var messageIdsByChatIdEntry in markAsReadRequest.LastReadMessageIdsByChatId)
            {
                string chatId = messageIdsByChatIdEntry.Key;
                long lastReadMessageId = messageIdsByChatIdEntry.Value;

                try
                {
                    // Conversation unread counts are checked before filter unread counts. An ID
                    // known to both is marked only as a conversation. An ID known to neither is
                    // ignored.
                    if (sessionModel.ConversationUnreadCounts.HasModel(chatId))
                    {
                        Logger.Verbose(
                            "Marking conversation '{0}' as read with message ID '{1}'.", chatId, lastReadMessageId);

                        sessionModel.ConversationUnreadCounts.GetModel(chatId)
                            .MarkAsRead(lastReadMessageId);
                    }
                    else if (sessionModel.FilterUnreadCounts.HasModel(chatId))
                    {
                        Logger.Verbose(
                            "Marking filter '{0}' as read with message ID '{1}'.", chatId, lastReadMessageId);

                        sessionModel.FilterUnreadCounts.GetModel(chatId)
                            .MarkAsRead(lastReadMessageId);
                    }
                    else
                    {
                        Logger.Verbose(
                            "Ignoring request to mark chat '{0}' as read with message ID '{1}' as no unread count " +
                            "model exists.",
                            chatId,
                            lastReadMessageId);
                    }
                }
                catch (InvalidModelStateException ex)
                {
                    Logger.Error(
                        "Failed to handle mark as read request for conversation '{0}'. " +
                        "See the exception for details.",
                        ex,
                        chatId);
                }
            }
        }

        /// <summary>
        /// Removes the contact.
        /// </summary>
        /// <param name="removeContactRequest"> The request to remove a contact. </param>
        public override void Handle(RemoveContactRequest removeContactRequest)
        {
            AssertionHelper.NotNull(removeContactRequest, "removeContactRequest");

            try
            {
                // Removing a contact does not unsubscribe user info, and it does not remove the
                // user model added when the contact was created.
                sessionModel.Contacts.RemoveContact(removeContactRequest.ContactId);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Cannot process remove contact request because an invalid model state was detected.",
                    ex);
            }
        }

        /// <summary>
        /// Removes the private chat from the background.
        /// </summary>
        /// <param name="removePrivateChatRequest"> The request to remove a private chat. </param>
        public override void Handle(RemovePrivateChatRequest removePrivateChatRequest)
        {
            AssertionHelper.NotNull(removePrivateChatRequest, "removePrivateChatRequest");

            // A remove request closes the chat state. It has no try, so any exception propagates.
            sessionModel.PrivateChatStates.CloseChat(removePrivateChatRequest.ChatId);
        }

        /// <summary>
        /// Renegotiates a voice call.
        /// </summary>
        /// <param name="renegotiateVoiceCallRequest"> The request to renegotiate a call. </param>
        public override void Handle(RenegotiateVoiceCallRequest renegotiateVoiceCallRequest)
        {
            AssertionHelper.NotNull(renegotiateVoiceCallRequest, "renegotiateVoiceCallRequest");
            Logger.Verbose(
                "Handling renegotiate voice call request '{0}' by renegotiating the call.", 
                renegotiateVoiceCallRequest);

            try
            {
                // Both a missing call and a call in a state that cannot be renegotiated are logged
                // and swallowed.
                sessionModel.Calls.RenegotiateCall(renegotiateVoiceCallRequest.CallId, renegotiateVoiceCallRequest.Sdp);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Cannot process renegotiate voice call request as an invalid model state was detected.",
                    ex);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Cannot process renegotiate voice call request as the call is not in a state that can be " +
                    "renegotiated. See the exception for details.",
                    ex);
            }
        }

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="sendMessageRequest"> The request to send a message. </param>
        public override void Handle(SendMessageRequest sendMessageRequest)
        {
            AssertionHelper.NotNull(sendMessageRequest, "sendMessageRequest");

            try
            {
                sessionModel.ConversationMessages.GetModel(sendMessageRequest.ChatId)
                    .SendMessage(sendMessageRequest.Content);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to handle the send message request to conversation '{0}' as the model is not in a valid " +
                    "state. See the exception for details.",
                    ex,
                    sendMessageRequest.ChatId);
            }
            catch (ArgumentException ex)
            {
                // Only an unrecognised chat ID produces an error response to the front end, tagged
                // with the chat ID as destination. A model-state failure is only logged, and the
                // client gets no reply.
                responseManager.SendPersistentResponse(
                    new ErrorResponse
                    {
                        Destination = sendMessageRequest.ChatId,
                        Description = ErrorCode.Unspecified.ToString(),
                        Error = ErrorType.MessageSendingFailed.ToString()
                    });
                Logger.Error(
                    "Failed to handle the send message request to conversation '{0}' as the conversation ID is not " +
                    "a recognized ID. See the exception for details.",
                    ex,
                    sendMessageRequest.ChatId);
            }
        }

        /// <summary>
        /// Sets the favorites.
        /// </summary>
        /// <remarks> Add or remove favorites based on request. </remarks>
        /// <param name="setFavouritesRequest"> The request to set favorites. </param>
        public override void Handle(SetFavouritesRequest setFavouritesRequest)
        {
            AssertionHelper.NotNull(setFavouritesRequest, "setFavouritesRequest");

            try
            {
                // The whole loop sits inside one try. A failure on one entry stops the rest, and
                // changes already applied for earlier entries stay in place. A true value adds the
                // chat as a favourite, a false value removes it.
                foreach (var changeEntry in setFavouritesRequest.ChatIdsToNewStatuses)
                {
                    string chatId = changeEntry.Key;

                    if (changeEntry.Value)
                    {
                        sessionModel.Favorites.AddFavorite(chatId);
                    }
                    else
                    {
                        sessionModel.Favorites.RemoveFavorite(chatId);
                    }
                }
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Cannot process set favorites request because an invalid model state was detected.",
                    ex);
            }
        }

        /// <summary>
        /// Sets the folders.
        /// </summary>
        /// <param name="setFoldersRequest"> The request to set folders. </param>
        public override void Handle(SetFoldersRequest setFoldersRequest)
        {
            AssertionHelper.NotNull(setFoldersRequest, "setFoldersRequest");

            try
            {
                // Only disposal of the folders model is caught. Any other exception propagates.
                sessionModel.Folders.SetFolders(setFoldersRequest.Folders);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error(
                    "Cannot process set folders request as the folders model has been disposed.",
                    ex);
            }
        }

        /// <summary>
        /// Sets the client preferences.
        /// </summary>
        /// <param name="setClientPreferencesRequest"> The request to update the client preferences.. </param>
        public override void Handle(SetClientPreferencesRequest setClientPreferencesRequest)
        {
            AssertionHelper.NotNull(setClientPreferencesRequest, "setClientPreferencesRequest");

            try
            {
                // The package is passed to the model as a whole.
                sessionModel.ClientPreferences.SetClientPreferencesPackage(
                    setClientPreferencesRequest.ClientPreferencesPackage);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to process set client preferences request because an invalid model state was detected. " +
                    "See the exception for details.",
                    ex);
            }
        }

        /// <summary>
        /// Sets any custom command and its value.
        /// </summary>
        /// <remarks>Update the command of the sessionmodel and updated by actually updating in the caldavex client.</remarks>
        /// <param name="setNotificationPreferenceRequest"> The request to set the notification preferences. </param>
        public override void Handle(SetNotificationPreferenceRequest setNotificationPreferenceRequest)
        {
            AssertionHelper.NotNull(setNotificationPreferenceRequest, "setNotificationPreferenceRequest");
            // The command is handed to the command manager unchanged. No exceptions are caught.
            commandManager.Update(setNotificationPreferenceRequest.NotificationPreferenceCommand);
        }

        /// <summary>
        /// Sets the presence.
        /// </summary>
        /// <param name="setPresenceRequest"> The request to set the presence. </param>
        public override void Handle(SetPresenceRequest setPresenceRequest)
        {
            AssertionHelper.NotNull(setPresenceRequest, "setPresenceRequest");

            // The request state is converted to the connector's presence state and sent with no
            // description text. This call has no try, so connector exceptions reach the caller.
            connector.LegacyConnector.SetPresence(
                new PresenceStateDescriptionPair(
                    PresenceStateConverter.ToFcfPresenceState(setPresenceRequest.State), string.Empty));
        }

        /// <summary>
        /// Starts a voice call.
        /// </summary>
        /// <param name="startVoiceCallRequest"> The request to start a voice call. </param>
        public override void Handle(StartVoiceCallRequest startVoiceCallRequest)
        {
            AssertionHelper.NotNull(startVoiceCallRequest, "startVoiceCallRequest");
            Logger.Verbose(
                "Handling start voice call request '{0}' by creating and starting the call.", startVoiceCallRequest);

            try
            {
                // The call model must exist before StartCall can use it. If creation throws, the
                // start is never attempted. The chat type is resolved from the chat ID at this
                // point and is not taken from the request.
                sessionModel.Calls.CreateCallModel(
                    startVoiceCallRequest.CallId, 
                    startVoiceCallRequest.ChatId, 
                    chatTypeResolver.GetChatType(startVoiceCallRequest.ChatId));

                sessionModel.Calls.StartCall(
                    startVoiceCallRequest.CallId,
                    startVoiceCallRequest.Sdp);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Could not start a call for session '{0}' in chat '{1}' as the chat does not exist. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    startVoiceCallRequest.ChatId);
            }
            catch (ArgumentException ex)
            {
                Logger.Error(
                    "Could not start a call for session '{0}' in chat '{1}' as the call ID or chat ID is not valid. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    startVoiceCallRequest.ChatId);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Could not start a call for session '{0}' in chat '{1}' as the connector is not in a valid state " +
                    "for the operation. See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    startVoiceCallRequest.ChatId);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error(
                    "Could not start a call for session '{0}' in chat '{1}' as the operation is not supported. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    startVoiceCallRequest.ChatId);
            }
        }

        /// <summary>
        /// Starts desktop groups synchronization.
        /// </summary>
        /// <param name="syncDesktopGroupsRequest"> The request to synchronize desktop groups. </param>
        public override void Handle(SyncDesktopGroupsRequest syncDesktopGroupsRequest)
        {
            AssertionHelper.NotNull(syncDesktopGroupsRequest, "syncDesktopGroupsRequest");

            // The synchronization manager needs to be informed about the synchronization ID first
            synchronizationManager.BeginSynchronization(syncDesktopGroupsRequest.SynchronizationId);

            // Once we have informed the synchronization manager we can begin sync
            sessionModel.DesktopGroups.Synchronize();
        }

        /// <summary>
        /// Notifies that we are composing in the given conversation.
        /// </summary>
        /// <param name="notifyComposingRequest"> The request to notify that we are composing a message. </param>
        public override void Handle(NotifyComposingRequest notifyComposingRequest)
        {
            AssertionHelper.NotNull(notifyComposingRequest, "notifyComposingRequest");

            try
            {
                string chatId = notifyComposingRequest.ConversationId;

                // Typing notices for an unknown conversation are dropped quietly rather than
                // raised as errors.
                if (!sessionModel.ConversationMessages.HasModel(chatId))
                {
                    Logger.Verbose(
                        "Ignoring request to notify composing in conversation '{0}' as there is no such conversation.",
                        chatId);
                    return;
                }

                var conversationModel = sessionModel.ConversationMessages.GetModel(chatId);
                // The connector is addressed by the model's own conversation ID, not by the chat
                // ID the front end uses.
                connector.Connector.NotifyComposing(conversationModel.ConnectorConversationId);
            }
            catch (ArgumentException ex)
            {
                Logger.Error(
                    "Could not notify composing for session '{0}' in chat '{1}' as the chat ID is not valid. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    notifyComposingRequest.ConversationId);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Could not notify composing for session '{0}' in chat '{1}' as the connector is not in a valid " +
                    "state for the operation. See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    notifyComposingRequest.ConversationId);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error(
                    "Could not notify composing for session '{0}' in chat '{1}' as the operation is not supported. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    notifyComposingRequest.ConversationId);
            }
        }

        /// <summary>
        /// Notifies that we are not composing in the given conversation.
        /// </summary>
        /// <param name="notifyNotComposingRequest"> The request to notify that we are not composing a message. </param>
        public override void Handle(NotifyNotComposingRequest notifyNotComposingRequest)
        {
            AssertionHelper.NotNull(notifyNotComposingRequest, "notifyNotComposingRequest");

            try
            {
                string chatId = notifyNotComposingRequest.ConversationId;

                // Same rule as for composing: an unknown conversation is ignored with only a
                // verbose log.
                if (!sessionModel.ConversationMessages.HasModel(chatId))
                {
                    Logger.Verbose(
                        "Ignoring request to notify not composing in conversation '{0}' as there is no such " +
                        "conversation.",
                        chatId);
                    return;
                }

                var conversationModel = sessionModel.ConversationMessages.GetModel(chatId);
                // As with composing, the connector receives the model's conversation ID rather
                // than the front-end chat ID.
                connector.Connector.NotifyNotComposing(conversationModel.ConnectorConversationId);
            }
            catch (ArgumentException ex)
            {
                Logger.Error(
                    "Could not notify not composing for session '{0}' in chat '{1}' as the chat ID is not valid. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    notifyNotComposingRequest.ConversationId);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Could not notify not composing for session '{0}' in chat '{1}' as the connector is not in a " +
                    "valid state for the operation. See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    notifyNotComposingRequest.ConversationId);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error(
                    "Could not notify not composing for session '{0}' in chat '{1}' as the operation is not supported. " +
                    "See exception for details.",
                    ex,
                    sessionModel.SessionId,
                    notifyNotComposingRequest.ConversationId);
            }
        }

        /// <summary>
        /// Sends an answer to a received voice call.
        /// </summary>
        /// <param name="answerRequest"> The request to answer a call. </param>
        public override void Handle(SendVoiceCallAnswerRequest answerRequest)
        {
            AssertionHelper.NotNull(answerRequest, "answerRequest");
            Logger.Verbose(
                "Handling send voice call answer request '{0}' by sending answer.", answerRequest);

            try
            {
                // An answer sent for a call that cannot accept one is logged, not reported to the
                // front end.
                sessionModel.Calls.SendAnswer(answerRequest.CallId, answerRequest.Sdp);
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Cannot process send voice call answer request as an invalid model state was detected.",
                    ex);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Cannot process send voice call answer request as the call is not in a state that can send " +
                    "an answer. See the exception for details.",
                    ex);
            }
        }

        /// <summary>
        /// Sends an alias name of the group that should be persisted. This does not update
        /// anything within the Caldavex Server until a message is sent and the alias request
        /// is combined with the message request. So this is just a way to say we want to change
        /// the alias name locally.
        /// </summary>
        /// <param name="setGroupAliasRequest"> The request to set a group alias. </param>
        public override void Handle(SetGroupAliasRequest setGroupAliasRequest)
        {
            AssertionHelper.NotNull(setGroupAliasRequest, "setGroupAliasRequest");

            string groupId = setGroupAliasRequest.GroupId;

            try
            {
                // Only the local alias model changes here. It is sent to the server together with
                // the next message.
                sessionModel.GroupAliases.GetModel(groupId).SetAlias(setGroupAliasRequest.Alias);
            }
            catch (InvalidModelStateException ex)
            {
                // Two separate catches keep an invalid state and a disposed model apart in the
                // logs.
                Logger.Error(
                    "Failed to set group alias for group ID '{0}' as the model is in an invalid state. " +
                    "See the exception for details.",
                    ex,
                    groupId);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error(
                    "Failed to set group alias for group ID '{0}' as the model has been disposed. " +
                    "See the exception for details.",
                    ex,
                    groupId);
            }
        }

        /// <summary>
        /// Sends an alias name of the group that should be removed. This does not update
        /// anything within the Caldavex Server until a message is sent and this clear request
        /// is combined with the message request. So this is just a way to say we want to clear
        /// the alias name locally and remove it if it exists.
        /// </summary>
        /// <param name="clearGroupAliasRequest"> The request to clear the group alias. </param>
        public override void Handle(ClearGroupAliasRequest clearGroupAliasRequest)
        {
            AssertionHelper.NotNull(clearGroupAliasRequest, "clearGroupAliasRequest");

            string groupId = clearGroupAliasRequest.GroupId;

            try
            {
                // Clearing is local as well and goes to the server with the next message.
                sessionModel.GroupAliases.GetModel(groupId).ClearAlias();
            }
            catch (InvalidModelStateException ex)
            {
                Logger.Error(
                    "Failed to clear group alias for group ID '{0}' as the model is in an invalid state. " +
                    "See the exception for details.",
                    ex,
                    groupId);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error(
                    "Failed to clear group alias for group ID '{0}' as the model has been disposed. " +
                    "See the exception for details.",
                    ex,
                    groupId);
            }
        }

        /// <summary>
        /// Gets the model date criteria for the given search date option.
        /// </summary>
        /// <param name="dateOption"> The date option to convert. </param>
        /// <returns> The date criteria from the given option. </returns>
        private static HistorySearchDateCriteria GetDateCriteriaFromDateOption(AbstractDateOption dateOption)
        {
            // The checks run in order, on-date first and then range. Any other option type, and
            // null, falls through to a criteria that matches any date.
            var onDateOption = dateOption as OnDateOption;
            if (onDateOption != null)
            {
                return new HistorySearchOnDateCriteria
                {
                    Date = onDateOption.Date
                };
            }

            var rangeDateOption = dateOption as RangeDateOption;
            if (rangeDateOption != null)
            {
                return new HistorySearchRangeDateCriteria
                {
                    StartDate = rangeDateOption.FromDate,
                    EndDate = rangeDateOption.ToDate
                };
            }

            // Reached for null as well as for unrecognised option types.
            return new HistorySearchAnyDateCriteria();
        }

        /// <summary>
        /// Creates a model call termination reason from the given call termination reason.
        /// </summary>
        /// <param name="terminationReason"> The call termination reason passed in the request to convert. </param>
        /// <returns> The matching model <see cref="Model.Calls.CallTerminationReason"/> enumeration value. </returns>
        private static Model.Calls.CallTerminationReason GetCallTerminationReason(
            CallTerminationReason terminationReason)
        {
            // Each request value maps to the model value of the same name. Adding a reason to one
            // enum without adding it here makes that reason throw.
            switch (terminationReason)
            {
                case CallTerminationReason.EndedLocal:
                    return Model.Calls.CallTerminationReason.EndedLocal;
                case CallTerminationReason.EndedRemote:
                    return Model.Calls.CallTerminationReason.EndedRemote;
                case CallTerminationReason.RemoteUnavailable:
                    return Model.Calls.CallTerminationReason.RemoteUnavailable;
                case CallTerminationReason.CallError:
                    return Model.Calls.CallTerminationReason.CallError;
                case CallTerminationReason.DeclinedRemotely:
                    return Model.Calls.CallTerminationReason.DeclinedRemotely;
                case CallTerminationReason.LocalMediaFailure:
                    return Model.Calls.CallTerminationReason.LocalMediaFailure;
                default:
                    // Any request value outside the six handled cases ends up here. The only
                    // caller evaluates this inside the try in the end voice call handler. That
                    // handler's ArgumentException catch therefore logs it as an invalid call ID,
                    // and EndCall is never reached.
                    throw new ArgumentException(
                        string.Format(
                            "Cannot convert unknown call termination reason {0} to a model call termination reason.",
                            terminationReason));
            }
        }
    }
}
