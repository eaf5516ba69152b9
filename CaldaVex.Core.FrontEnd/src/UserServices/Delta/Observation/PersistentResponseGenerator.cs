using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using ErrorCode = CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults.ErrorCode;
using ErrorType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults.ErrorType;
using Message = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.Message;
using ProtocolSupportedModalities = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality.SupportedModalities;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Builds the persistent responses of a session from its delta. Every flush takes the pending
    /// changes out of the delta, so a response that then fails to reach the client must be
    /// reverted by the failed response policy; a flush with nothing pending yields no response.
    /// </summary>
    internal sealed class PersistentResponseGenerator : BaseResponseGenerator, IPersistentResponseGenerator
    {
        private static readonly IEnumerable<UserUpdateType> StandardUserUpdateTypes = new[]
        {
            UserUpdateType.DisplayNameUpdate,
            UserUpdateType.PresenceUpdate,
            UserUpdateType.PresenceActivityUpdate,
            UserUpdateType.PersonalNoteUpdate,
            UserUpdateType.PhotoUrlUpdate,
            UserUpdateType.DeviceTypeUpdate,
            UserUpdateType.IsExternalUpdate,
            UserUpdateType.IsAgentUpdate,
            UserUpdateType.EnabledUpdate,
        };

        private readonly IMessageSnippetGenerator messageSnippetGenerator;
        private readonly IInitializationResponsePreferencesGenerator initializationResponsePreferencesGenerator;
        private readonly IWellKnownFiltersProvider wellKnownFiltersProvider;
        private readonly ITimestampProvider timestampProvider;
        private readonly IShimmableConnector connector;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentResponseGenerator"/> class.
        /// </summary>
        public PersistentResponseGenerator(
            ISessionModel sessionModel,
            ISessionDelta sessionDelta,
            IMessageSnippetGenerator messageSnippetGenerator,
            INotificationPreferencesPolicy notificationPreferencesPolicy,
            IInitializationResponsePreferencesGenerator initializationResponsePreferencesGenerator,
            IWellKnownFiltersProvider wellKnownFiltersProvider,
            ITimestampProvider timestampProvider,
            IShimmableConnector connector)
            : base(sessionModel, sessionDelta, notificationPreferencesPolicy)
        {
            AssertionHelper.NotNull(messageSnippetGenerator, "messageSnippetGenerator");
            AssertionHelper.NotNull(initializationResponsePreferencesGenerator, "initializationResponsePreferencesGenerator");
            AssertionHelper.NotNull(wellKnownFiltersProvider, "wellKnownFiltersProvider");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(connector, "connector");

            this.messageSnippetGenerator = messageSnippetGenerator;
            this.initializationResponsePreferencesGenerator = initializationResponsePreferencesGenerator;
            this.wellKnownFiltersProvider = wellKnownFiltersProvider;
            this.timestampProvider = timestampProvider;
            this.connector = connector;
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushClientPreferencesUpdateResponses()
        {
            var clientPreferencesPackage = SessionDelta.ClientPreferences.Flush();
            return clientPreferencesPackage == null
                ? None()
                : new ClientPreferencesUpdateResponse(clientPreferencesPackage).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses()
        {
            var updates = SessionDelta.NotificationPreferencesDelta.Flush().ToList();
            return updates.Count == 0
                ? None()
                : new NotificationPreferencesUpdateResponse(updates).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushPrivateChatStateUpdateResponses()
        {
            return SessionDelta.PrivateChatStates.ModelIds.ToList().SelectMany(FlushPrivateChatStateUpdateResponses).ToList();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushPrivateChatStateUpdateResponses(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            if (!SessionDelta.PrivateChatStates.HasModel(chatId) || !SessionModel.PrivateChatStates.HasModel(chatId))
            {
                return None();
            }

            var update = SessionDelta.PrivateChatStates.GetModel(chatId).Flush(FlushMechanism.Persistent);
            if (update == null)
            {
                return None();
            }

            var privateChatStateModel = SessionModel.PrivateChatStates.GetModel(chatId);
            var incomingMessage = privateChatStateModel.CurrentIncomingMessage;
            var chatName = SessionModel.Users.UserExists(chatId) ? SessionModel.Users.GetModel(chatId).DisplayName : null;
            return new PrivateChatStateUpdateResponse(
                chatId,
                chatName,
                GetGlobalUnreadCount(),
                update.State,
                incomingMessage == null ? null : this.messageSnippetGenerator.GenerateSnippet(incomingMessage),
                incomingMessage == null ? 0 : this.timestampProvider.GetDateTimeOffset().ToUnixTimeMilliseconds(),
                NotificationPreferencesPolicy.GetPrivateChatStateMetadata(chatId, update)).ToEnumerable<IPersistentResponse>();
        }

        /// <summary>
        /// Builds the log on response with the state the client starts from, followed by the
        /// pending private chat states and unread counts. The pending client preferences, notification
        /// preferences and folders are taken out of the delta, as the log on response carries them.
        /// </summary>
        public IEnumerable<IPersistentResponse> FlushSessionInitializationResponses(bool isFirstSessionInitialization)
        {
            SessionDelta.ClientPreferences.Flush();
            SessionDelta.NotificationPreferencesDelta.Flush();
            SessionDelta.Folders.Flush();

            var localUserId = SessionModel.SessionState.LocalUserId;
            var logOnSuccessResponse = new LogOnSuccessResponse
            {
                LoggedInUserId = localUserId,
                LoggedInUserName = localUserId != null && SessionModel.Users.UserExists(localUserId) ? SessionModel.Users.GetModel(localUserId).DisplayName : localUserId,
                SessionId = SessionModel.SessionId,
                ServerTime = this.timestampProvider.GetDateTimeOffset().ToUnixTimeMilliseconds(),
                Capabilities = new Dictionary<string, string>(),
                ContactsPreferences = Enumerable.Empty<ChatPreference>(),
                ChatRoomsPreferences = Enumerable.Empty<ChatPreference>(),
                TemporaryConversations = Enumerable.Empty<ChatPreference>(),
                MultipartyConversations = Enumerable.Empty<ChatPreference>(),
                NotificationPreferences = this.initializationResponsePreferencesGenerator.GetInitializationResponsePreferences(),
                ClientPreferencesPackage = SessionModel.ClientPreferences.ClientPreferencesPackage,
                SupportedModalities = ConvertSupportedModalities(SessionModel.SupportedModalities),
                IceServers = SessionModel.SessionConfigurationModel.IceServersConfigurations.ToList(),
                Folders = SessionModel.Folders.Folders.ToList(),
            };

            Logger.Verbose("Flushing session initialization responses of session '{0}' (first initialization: '{1}').", SessionModel.SessionId, isFirstSessionInitialization);
            return logOnSuccessResponse.ToEnumerable<IPersistentResponse>()
                .Concat(FlushPrivateChatStateUpdateResponses())
                .Concat(FlushGlobalConversationUnreadInformationResponses())
                .ToList();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushDesktopContactsUpdateResponses()
        {
            var desktopContactsUpdate = SessionModel.DesktopContacts.FlushDelta();
            if (desktopContactsUpdate == null || (!desktopContactsUpdate.AddedContacts.Any() && !desktopContactsUpdate.RemovedContacts.Any()))
            {
                return None();
            }

            return new DesktopContactsUpdateResponse(desktopContactsUpdate).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushDesktopGroupsResponses()
        {
            var desktopGroups = SessionModel.DesktopGroups.FlushDelta();
            return desktopGroups == null
                ? None()
                : new DesktopGroupsResponse(desktopGroups.ToList()).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushGroupUpdateResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            if (!SessionDelta.Groups.HasModel(groupId))
            {
                return None();
            }

            var updates = SessionDelta.Groups.GetModel(groupId).Flush().ToList();
            return updates.Count == 0
                ? None()
                : new GroupsUpdatesResponse(new Dictionary<string, IEnumerable<AbstractGroupUpdate>> { [groupId] = updates }).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushGroupsUpdateResponses(IEnumerable<GroupUpdateType> updateTypes)
        {
            AssertionHelper.NotNull(updateTypes, "updateTypes");

            var updateTypeList = updateTypes.ToList();
            var updatesByGroupId = new Dictionary<string, IEnumerable<AbstractGroupUpdate>>();
            foreach (var groupId in SessionDelta.Groups.ModelIds.ToList())
            {
                var updates = SessionDelta.Groups.GetModel(groupId).Flush(updateTypeList).ToList();
                if (updates.Count > 0)
                {
                    updatesByGroupId[groupId] = updates;
                }
            }

            return updatesByGroupId.Count == 0
                ? None()
                : new GroupsUpdatesResponse(updatesByGroupId).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdateResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            if (!SessionDelta.GroupParticipants.HasModel(groupId))
            {
                return None();
            }

            var update = SessionDelta.GroupParticipants.GetModel(groupId).Flush();
            if (update == null || (!update.ParticipantUpdatesById.Any() && !update.LeftParticipants.Any()))
            {
                return None();
            }

            return new GroupParticipantsUpdateResponse(groupId, update).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdateResponses(string multipartyChatId)
        {
            return FlushMultipartyChatParticipants(multipartyChatId, delta => delta.Flush());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsErrorResponses(string multipartyChatId)
        {
            return FlushMultipartyChatParticipants(multipartyChatId, delta => delta.FlushParticipantErrorUpdates());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushHashtagsUpdateResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            if (!SessionDelta.Hashtags.HasModel(conversationId))
            {
                return None();
            }

            var update = SessionDelta.Hashtags.GetModel(conversationId).Flush();
            if (update == null || (update.Updates.Count == 0 && update.RemovedHashtags.Count == 0))
            {
                return None();
            }

            return new HashtagsUpdateResponse(conversationId, update).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushConversationHistoryStateUpdateResponse(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            if (!SessionDelta.ConversationMessages.HasModel(conversationId))
            {
                return None();
            }

            var update = SessionDelta.ConversationMessages.GetModel(conversationId).FlushHistoryStateUpdate();
            return update == null
                ? None()
                : new HistoryStateUpdateResponse(conversationId, update.HistorySize, update.HistoryState).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushConversationMessagesResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            if (!SessionDelta.ConversationMessages.HasModel(conversationId))
            {
                return None();
            }

            var messages = SessionDelta.ConversationMessages.GetModel(conversationId).Flush().Select(ConvertMessage).ToList();
            return messages.Count == 0
                ? None()
                : new MessagesResponse(conversationId, messages).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushFilterMessagesResponses(string filterId)
        {
            AssertionHelper.NotNull(filterId, "filterId");

            if (!SessionDelta.FilterMessages.HasModel(filterId))
            {
                return None();
            }

            var messages = SessionDelta.FilterMessages.GetModel(filterId).Flush().Select(item => ConvertMessage(item.ConversationMessageItem)).ToList();
            return messages.Count == 0
                ? None()
                : new MessagesResponse(filterId, messages).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushMultipartyChatUpdateResponses()
        {
            return FlushMultipartyChats(SessionDelta.MultipartyChats.ModelIds.ToList(), delta => delta.FlushPersistentUpdates());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushMultipartyChatUpdateResponses(string multipartyChatId)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");

            return FlushMultipartyChats(multipartyChatId.ToEnumerable(), delta => delta.FlushPersistentUpdates());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushMultipartyChatStateUpdateResponses()
        {
            return FlushMultipartyChats(SessionDelta.MultipartyChats.ModelIds.ToList(), delta => delta.FlushPersistentStateUpdates());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushMultipartyChatStateUpdateResponses(string multipartyChatId)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");

            return FlushMultipartyChats(multipartyChatId.ToEnumerable(), delta => delta.FlushPersistentStateUpdates());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushGlobalConversationUnreadInformationResponses()
        {
            return FlushConversationUnreadInformationResponses(SessionDelta.ConversationUnreadCounts.ModelIds.ToList());
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushConversationSummaryResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            if (!SessionDelta.ConversationMessageSummaries.HasModel(conversationId))
            {
                return None();
            }

            var update = SessionDelta.ConversationMessageSummaries.GetModel(conversationId).Flush();
            return update == null
                ? None()
                : new ConversationMessageSummaryUpdateResponse(conversationId, update).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushGlobalConversationSummaryResponses()
        {
            return SessionDelta.ConversationMessageSummaries.ModelIds.ToList().SelectMany(FlushConversationSummaryResponses).ToList();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushConversationUnreadInformationResponses(IEnumerable<string> conversationIds)
        {
            AssertionHelper.NotNull(conversationIds, "conversationIds");

            var unreadCounts = new List<UnreadCount>();
            foreach (var conversationId in conversationIds.Where(SessionDelta.ConversationUnreadCounts.HasModel).ToList())
            {
                var update = SessionDelta.ConversationUnreadCounts.GetModel(conversationId).Flush(FlushMechanism.Persistent);
                if (update != null)
                {
                    unreadCounts.Add(new UnreadCount(conversationId, update));
                }
            }

            return unreadCounts.Count == 0
                ? None()
                : new UnreadCountsResponse(GetGlobalUnreadCount(), unreadCounts).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushFilterUnreadInformationResponses(string filterId)
        {
            AssertionHelper.NotNull(filterId, "filterId");

            if (!SessionDelta.FilterUnreadCounts.HasModel(filterId))
            {
                return None();
            }

            var update = SessionDelta.FilterUnreadCounts.GetModel(filterId).Flush(FlushMechanism.Persistent);
            return update == null
                ? None()
                : new UnreadCountsResponse(GetGlobalUnreadCount(), new UnreadCount(filterId, update).ToEnumerable()).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushAllUserUpdateResponses(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            if (!SessionDelta.Users.HasModel(userId))
            {
                return None();
            }

            var updates = SessionDelta.Users.GetModel(userId).Flush().ToList();
            return updates.Count == 0
                ? None()
                : new UserUpdatesResponse(userId, updates).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushStandardUserUpdateResponses(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            return FlushUsersUpdateResponses(userId.ToEnumerable(), StandardUserUpdateTypes);
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushUsersUpdateResponses(IEnumerable<string> userIds, IEnumerable<UserUpdateType> updateTypes)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            AssertionHelper.NotNull(updateTypes, "updateTypes");

            var updateTypeList = updateTypes.ToList();
            var responses = new List<IPersistentResponse>();
            foreach (var userId in userIds.Distinct(StringComparer.OrdinalIgnoreCase).Where(SessionDelta.Users.HasModel).ToList())
            {
                var updates = SessionDelta.Users.GetModel(userId).Flush(updateTypeList).ToList();
                if (updates.Count > 0)
                {
                    responses.Add(new UserUpdatesResponse(userId, updates));
                }
            }

            return responses;
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            if (!SessionDelta.ConversationComposingStates.HasModel(conversationId))
            {
                return None();
            }

            var update = SessionDelta.ConversationComposingStates.GetModel(conversationId).Flush();
            return update == null || update.ComposingStates.Count == 0
                ? None()
                : new ComposingStateUpdateResponse(conversationId, update.ComposingStates).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushCallsUpdateResponses(IEnumerable<string> callIds)
        {
            AssertionHelper.NotNull(callIds, "callIds");

            var updatesByCallId = new Dictionary<string, IEnumerable<Protocol.Model.Calls.AbstractCallUpdate>>();
            foreach (var callId in callIds.Where(SessionDelta.Calls.HasModel).ToList())
            {
                var updates = SessionDelta.Calls.GetModel(callId).FlushPersistentUpdates().ToList();
                if (updates.Count > 0)
                {
                    updatesByCallId[callId] = updates;
                }
            }

            return updatesByCallId.Count == 0
                ? None()
                : new CallUpdatedResponse(updatesByCallId).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushGroupAliasUpdateResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            if (!SessionDelta.GroupAliases.HasModel(groupId))
            {
                return None();
            }

            var updates = SessionDelta.GroupAliases.GetModel(groupId).Flush().ToList();
            return updates.Count == 0
                ? None()
                : new GroupAliasUpdateResponse(groupId, updates).ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses()
        {
            var updates = SessionDelta.SessionConfigurationDelta.Flush().ToList();
            return updates.Count == 0
                ? None()
                : new SessionConfigurationUpdateResponse(updates).ToEnumerable<IPersistentResponse>();
        }

        /// <summary>
        /// Builds the error response telling the client it was removed from a group.
        /// </summary>
        public IEnumerable<IPersistentResponse> GenerateKickedErrorResponses(GroupLeaveEvent groupLeaveEvent)
        {
            AssertionHelper.NotNull(groupLeaveEvent, "groupLeaveEvent");

            return GenerateErrorResponses(ErrorType.GroupLeaveFailed, ErrorCode.Kicked, groupLeaveEvent.GroupId);
        }

        /// <summary>
        /// Passes a connector error on to the client as an error response.
        /// </summary>
        public IEnumerable<IPersistentResponse> GenerateResponses(ErrorEvent errorEvent)
        {
            AssertionHelper.NotNull(errorEvent, "errorEvent");

            var errorResponse = new ErrorResponse
            {
                RequestId = errorEvent.RequestId,
                ChatType = ConvertChatType(errorEvent.ChatType),
                Destination = errorEvent.Destination,
                Messages = errorEvent.Messages?.ToList(),
            };
            errorResponse.Error = Enum.IsDefined(typeof(ErrorType), errorEvent.Error ?? string.Empty) ? errorEvent.Error : ErrorType.Unspecified.ToString();
            errorResponse.Description = Enum.IsDefined(typeof(ErrorCode), errorEvent.Description ?? string.Empty) ? errorEvent.Description : ErrorCode.Unspecified.ToString();
            return errorResponse.ToEnumerable<IPersistentResponse>();
        }

        /// <inheritdoc />
        public IEnumerable<IPersistentResponse> GenerateErrorResponses(ErrorType errorType, ErrorCode errorCode, string destination)
        {
            var errorResponse = new ErrorResponse { Destination = destination };
            errorResponse.Error = errorType.ToString();
            errorResponse.Description = errorCode.ToString();
            return errorResponse.ToEnumerable<IPersistentResponse>();
        }

        /// <summary>
        /// Passes a group directory search result on to the client.
        /// </summary>
        public IEnumerable<IPersistentResponse> GenerateResponses(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            AssertionHelper.NotNull(groupDirectoryListEvent, "groupDirectoryListEvent");

            var groups = (groupDirectoryListEvent.Groups ?? Enumerable.Empty<Compatibility.Model.Contacts.Group>())
                .Select(group => new DirectoryGroup { GroupId = group.Id, GroupName = group.Name, Topic = group.Subject })
                .ToList();
            return new GroupDirectoryResponse(groups).ToEnumerable<IPersistentResponse>();
        }

        /// <summary>
        /// Passes a user directory search result on to the client.
        /// </summary>
        public IEnumerable<IPersistentResponse> GenerateResponses(UserDirectoryListEvent userDirectoryListEvent)
        {
            AssertionHelper.NotNull(userDirectoryListEvent, "userDirectoryListEvent");

            var users = (userDirectoryListEvent.Users ?? Enumerable.Empty<Compatibility.Model.Directory.DirectoryUser>())
                .Select(user => new Protocol.Model.Directory.DirectoryUser
                {
                    UserId = user.UserId,
                    DisplayName = user.DisplayName,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Email = user.Email,
                    Company = user.Company,
                    External = user.External,
                })
                .ToList();
            return new UserDirectoryResponse(users).ToEnumerable<IPersistentResponse>();
        }

        private static IEnumerable<IPersistentResponse> None() => Enumerable.Empty<IPersistentResponse>();

        private static ProtocolSupportedModalities ConvertSupportedModalities(SupportedModalities supportedModalities)
        {
            var result = ProtocolSupportedModalities.None;
            if (supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                result |= ProtocolSupportedModalities.InstantMessaging;
            }

            if (supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                result |= ProtocolSupportedModalities.GroupChat;
            }

            if (supportedModalities.HasFlag(SupportedModalities.PrivateAudio))
            {
                result |= ProtocolSupportedModalities.PrivateAudio;
            }

            if (supportedModalities.HasFlag(SupportedModalities.PrivateFileTransfer))
            {
                result |= ProtocolSupportedModalities.PrivateFileTransfer;
            }

            if (supportedModalities.HasFlag(SupportedModalities.MultipartyAudio))
            {
                result |= ProtocolSupportedModalities.MultipartyAudio;
            }

            return result;
        }

        private Message ConvertMessage(ConversationMessageItem item)
        {
            var message = item.Message;
            var senderAlias = message.MessageMetadata.OfType<SenderAliasMessageMetadata>().FirstOrDefault()?.SenderAlias;
            return new Message(
                item.MessageId,
                message.Timestamp.ToUnixTimeMilliseconds(),
                message.SenderId,
                message.Content,
                message.Id == null || !this.connector.IsMessageIdSerializable(message.Id) ? null : this.connector.SerializeMessageId(message.Id),
                senderAlias);
        }

        private IEnumerable<IPersistentResponse> FlushMultipartyChatParticipants(string multipartyChatId, Func<IMultipartyChatParticipantsDelta, MultipartyChatParticipantsUpdate> flush)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");

            if (!SessionDelta.MultipartyChatParticipants.HasModel(multipartyChatId))
            {
                return None();
            }

            var update = flush(SessionDelta.MultipartyChatParticipants.GetModel(multipartyChatId));
            if (update == null || !update.UpdatedParticipants.Any())
            {
                return None();
            }

            return new MultipartyChatParticipantsUpdateResponse(multipartyChatId, update).ToEnumerable<IPersistentResponse>();
        }

        private IEnumerable<IPersistentResponse> FlushMultipartyChats(IEnumerable<string> multipartyChatIds, Func<IMultipartyChatDelta, IEnumerable<AbstractMultipartyChatUpdate>> flush)
        {
            var updatesByChatId = new Dictionary<string, IEnumerable<AbstractMultipartyChatUpdate>>();
            foreach (var multipartyChatId in multipartyChatIds.Where(SessionDelta.MultipartyChats.HasModel).ToList())
            {
                var updates = flush(SessionDelta.MultipartyChats.GetModel(multipartyChatId)).ToList();
                if (updates.Count > 0)
                {
                    updatesByChatId[multipartyChatId] = updates;
                }
            }

            return updatesByChatId.Count == 0
                ? None()
                : new MultipartyChatsUpdateResponse(updatesByChatId).ToEnumerable<IPersistentResponse>();
        }
    }
}
