using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System.Collections.Generic;
using ErrorCode = CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults.ErrorCode;
using ErrorType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults.ErrorType;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Turns the per-session deltas into responses that are stored and delivered persistently. Most
    /// Flush methods are stateful and consume pending changes. A response that fails to go out must
    /// be reverted through the matching delta, or the change is lost.
    /// </summary>
    internal interface IPersistentResponseGenerator
    {
        /// <summary>
        /// Generates responses pertaining to client preferences updates and client preferences model in its entirety.
        /// </summary>
        /// <returns>
        /// <see cref="SelfPreferencesUpdateResponse"/> representing updates or initial value to the client preferences.
        /// <see cref="SelfPreferencesResponse"/> representing the client preferences model in its entirety.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushClientPreferencesUpdateResponses();

        /// <summary>
        /// Generates the <see cref="SelfNotificationPreferencesResponse"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="SelfNotificationPreferencesResponse"/> representing a list of notification preferences.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses();

        /// <summary>
        /// <para>
        /// Generates responses pertaining to Private Chat.
        /// </para>
        /// <para>
        /// Calls to this function are stateful; i.e. only changes since the last time this function was called will
        /// return responses.
        /// </para>
        /// <para>
        /// Specifically, if no Private Chats have changed since the last call to this function, then an empty
        /// enumeration will be returned. Likewise, a response will only be generated for Private Chats that have
        /// changed since the last time this function was called.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para>
        /// <see cref="ChatStateUpdateResponse"/> representing an individual Private Chat state change.
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushPrivateChatStateUpdateResponses();

        /// <summary>
        /// <para>
        /// Generates responses pertaining to Private Chat for the specified chat ID.
        /// </para>
        /// <para>
        /// Calls to this function are stateful; i.e. only changes since the last time this function was called will
        /// return responses.
        /// </para>
        /// <para>
        /// Specifically, if no specific Private Chat has changed since the last call to this function, then an empty
        /// enumeration will be returned. Likewise, a response will only be generated for the specific Private Chat that
        /// has changed since the last time this function was called.
        /// </para>
        /// </summary>
        /// <param name="chatId">
        /// The chat ID of the Private Chat for which to generate responses.
        /// </param>
        /// <returns>
        /// <para>
        /// <see cref="ChatStateUpdateResponse"/> representing an individual Private Chat state change.
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushPrivateChatStateUpdateResponses(string chatId);


        /// <summary>
        /// <para>
        /// Generates responses required after initial session initialization.
        /// </para>
        /// <para>
        /// We must always then require a <see cref="DesktopUserListStartedResponse"/> and
        /// <see cref="SelfPreferencesResponse"/>.
        /// </para>
        /// </summary>
        /// <param name="isFirstSessionInitialization">
        /// True if this is the first session initialization, false otherwise.
        /// </param>
        /// <returns>
        /// <para>
        /// A <see cref="DesktopUserListStartedResponse"/> containing the start of the user list.
        /// </para>
        /// <para>
        /// <see cref="SelfPreferencesResponse"/> containing the client preferences.
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushSessionInitializationResponses(bool isFirstSessionInitialization);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing exact model of <see cref="DesktopContactsModel"/> to be given for down-sync.
        /// </summary>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned for down-sync.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushDesktopContactsUpdateResponses();

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing exact model of <see cref="DesktopGroupsModel"/> to be given for down-sync.
        /// </summary>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned for down-sync.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushDesktopGroupsResponses();

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/> representing updates to the <see cref="IGroupModel">groupModel</see>
        /// owned by this instance that was specified by the given the <paramref name="groupId"/>.
        /// </summary>
        /// <param name="groupId">
        /// The ID of the <see cref="IGroupModel">groupModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushGroupUpdateResponses(string groupId);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/> representing updates to all the <see cref="IGroupModel">GroupModels</see> owned by this instance.
        /// </summary>
        /// <param name="updateTypes">The combined list of <see cref="GroupUpdateType"/>s that need to be persistently sent to the client</param>
        /// <returns>The list of <see cref="AbstractResponse"/> objects to be returned.</returns>
        IEnumerable<IPersistentResponse> FlushGroupsUpdateResponses(IEnumerable<GroupUpdateType> updateTypes);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing updates to the <see cref="IGroupParticipantsModel">groupParticipantsModel</see> 
        /// owned by this instance that was specified by the given the <paramref name="groupId"/>.
        /// </summary>
        /// <param name="groupId">
        /// The ID of the <see cref="IGroupParticipantsModel">groupParticipantsModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdateResponses(string groupId);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing updates to the <see cref="IMultipartyChatParticipantsModel">MultipartyChatParticipantsModel</see> 
        /// owned by this instance that was specified by the given the <paramref name="multipartyChatId"/>.
        /// </summary>
        /// <param name="multipartyChatId">
        /// The ID of the <see cref="IMultipartyChatParticipantsModel">multipartyChatParticipantsModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdateResponses(string multipartyChatId);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// containing the errors produced by <see cref="MultipartyChatParticipantsModel"/> that was specified by the given the <paramref name="multipartyChatId"/>.
        /// </summary>
        /// <param name="multipartyChatId">
        /// The ID of the <see cref="MultipartyChatParticipantsModel">multipartyChatParticipantsModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsErrorResponses(string multipartyChatId);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing updates to the <see cref="IHashtagModel">hashtagModel</see>
        /// owned by this instance that was specified by the given the <paramref name="conversationId"/>.
        /// </summary>
        /// <param name="conversationId">
        /// The ID of the <see cref="IHashtagModel">hashtagModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushHashtagsUpdateResponses(string conversationId);

        /// <summary>
        /// Generate a <see cref="AbstractResponse"/> reponse 
        /// </summary>
        IEnumerable<IPersistentResponse> FlushConversationHistoryStateUpdateResponse(string conversationId);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing updates to the <see cref="IConversationMessagesModel">conversationMessagesModel</see>
        /// owned by this instance that was specified by the given the <paramref name="conversationId"/>.
        /// </summary>
        /// <param name="conversationId">
        /// The ID of the <see cref="IConversationMessagesModel">conversationMessagesModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushConversationMessagesResponses(string conversationId);

        /// <summary>
        /// Generate a list of <see cref="AbstractResponse"/>
        /// representing updates to the <see cref="IFilterMessagesModel">filterMessagesModel</see>
        /// owned by this instance that was specified by the given the <paramref name="filterId"/>.
        /// </summary>
        /// <param name="filterId">
        /// The ID of the <see cref="IFilterMessagesModel">filterMessagesModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushFilterMessagesResponses(string filterId);

        /// <summary>
        /// <para>
        /// Generates responses pertaining to all <see cref="MultipartyChatModel"/>.
        /// </para>
        /// <para>
        /// Calls to this function are stateful; i.e. only changes since the last time this function was called will
        /// return updates.
        /// </para>
        /// <para>
        /// Specifically, if no <see cref="MultipartyChatModel"/> have changed since the last call to this function, then an empty
        /// enumeration will be returned. Likewise, a response will only be generated for <see cref="MultipartyChatModel"/> that
        /// have changed since the last time this function was called.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para>
        /// <see cref="MultipartyChatUpdateResponse"/> representing an individual <see cref="MultipartyChatModel"/> update
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatUpdateResponses();

        /// <summary>
        /// <para>
        /// Generates responses pertaining to specific <see cref="MultipartyChatModel"/>.
        /// </para>
        /// <para>
        /// Calls to this function are stateful; i.e. only changes since the last time this function was called will
        /// return updates.
        /// </para>
        /// <para>
        /// Specifically, if this specific <see cref="MultipartyChatModel"/> has changed since the last call
        /// to this function, then that specific <see cref="MultipartyChatModel"/> will
        /// be returned. If the specific <see cref="MultipartyChatModel"/> has not changed an empty
        /// enumeration will be returned.
        /// </para>
        /// </summary>
        /// <param name="multipartyChatId">
        /// The Multiparty Chat ID of the <see cref="MultipartyChatModel"/> for which to generate responses.
        /// </param>
        /// <returns>
        /// <para>
        /// <see cref="MultipartyChatUpdateResponse"/> representing updates to the specific
        /// <see cref="MultipartyChatModel"/>.
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatUpdateResponses(string multipartyChatId);

        /// <summary>
        /// <para>
        /// Generates responses pertaining to all <see cref="MultipartyChatModelState"/>.
        /// </para>
        /// <para>
        /// Calls to this function are stateful; i.e. only changes since the last time this function was called will
        /// return responses.
        /// </para>
        /// <para>
        /// Specifically, if no <see cref="MultipartyChatModelState"/> have changed since the last call to this function,
        /// then an empty enumeration will be returned. Likewise, a response will only be generated for
        /// <see cref="MultipartyChatModelState"/> that have changed since the last time this function was called.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para>
        /// <see cref="MultipartyChatStateUpdateResponse"/> representing an individual <see cref="MultipartyChatModel"/> state change.
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatStateUpdateResponses();

        /// <summary>
        /// <para>
        /// Generates responses pertaining to specific <see cref="MultipartyChatModelState"/>.
        /// </para>
        /// <para>
        /// Calls to this function are stateful; i.e. only changes since the last time this function was called will
        /// return responses.
        /// </para>
        /// <para>
        /// Specifically, if this specific <see cref="MultipartyChatModelState"/> has changed since the last call
        /// to this function, then that specific <see cref="MultipartyChatModelState"/> will
        /// be returned. If the specific <see cref="MultipartyChatModelState"/> has not changed an empty
        /// enumeration will be returned.
        /// </para>
        /// </summary>
        /// <param name="multipartyChatId">
        /// The Multiparty Chat ID of the <see cref="MultipartyChatModel"/> for which to generate responses.
        /// </param>
        /// <returns>
        /// <para>
        /// <see cref="MultipartyChatStateUpdateResponse"/> representing an individual specific <see cref="MultipartyChatModel"/> state change.
        /// </para>
        /// </returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatStateUpdateResponses(string multipartyChatId);

        /// <summary>
        /// <para>
        /// Generates a response pertaining to unread count for all conversations.
        /// </para>
        /// <para>
        /// Call to this function is stateful; i.e. only changes since the last time this function was called will
        /// return responses.
        /// </para>
        /// <para>
        /// In case of changes, this function will return a single ConversationsUnreadCountResponse indicating the unread
        /// count across all conversations. In case of no changes, empty enumeration will be returned.
        /// </para>
        /// </summary>
        /// <returns>
        /// ConversationsUnreadCountResponse representing the unread count across all conversations or empty enumeration for no changes.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushGlobalConversationUnreadInformationResponses();

        /// <summary>
        /// Generate responses for a specific conversation pertaining to unread count and unread message count since last read.
        /// Response wont be generated if there are no changes
        /// </summary>
        /// <returns>
        /// ConversationUnreadInformationResponse representing the unread count for this specific conversation or empty enumeration for no changes.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushConversationSummaryResponses(string conversationId);

        /// <summary>
        /// Generate responses for unread count of all conversations.
        /// Response wont be generated if there are no changes.
        /// </summary>
        /// <returns>
        /// ConversationUnreadInformationResponse representing the unread count for all conversations or empty enumeration for no changes.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushGlobalConversationSummaryResponses();

        /// <summary>
        /// Generate responses for all conversations pertaining to unread count and unread message count since last read.
        /// Response wont be generated if there are no changes
        /// </summary>
        /// <returns>
        /// ConversationUnreadInformationResponse representing the unread count for all conversations or empty enumeration for no changes.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushConversationUnreadInformationResponses(IEnumerable<string> conversationIds);

        /// <summary>
        /// Generate responses for unread count of all filters.
        /// Response wont be generated if there are no changes.
        /// </summary>
        /// <returns>
        /// ConversationUnreadInformationResponse representing the unread count for all filters or empty enumeration for no changes.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushFilterUnreadInformationResponses(string filterId);

        /// <summary>
        /// Generates are responses pertaining to user resource details.
        /// </summary>
        /// <param name="userId">
        /// The ID of the user for which to retrieve responses.
        /// </param>
        /// <returns>
        /// An enumerable containing all of the relevant <see cref="IPersistentResponse"/>s
        /// </returns>
        IEnumerable<IPersistentResponse> FlushAllUserUpdateResponses(string userId);

        /// <summary>
        /// Generates are responses pertaining to all standard user resource details.
        /// Standard user responses do not include the presenceUpdates and the statusUpdates.
        /// </summary>
        /// <returns>
        /// An enumerable containing all of the relevant <see cref="IPersistentResponse"/>s
        /// </returns>
        IEnumerable<IPersistentResponse> FlushStandardUserUpdateResponses(string userId);
        /// <summary>
        /// Generates are responses pertaining to user resource details.
        /// </summary>
        /// <param name="userIds">
        /// The collection of user Ids for which to retrieve responses.
        /// </param>
        /// <param name="updateTypes">
        /// The collection of user update types for which to retrieve responses.
        /// </param>
        /// <returns>
        /// An enumerable containing all of the relevant <see cref="IPersistentResponse"/>s
        /// </returns>
        IEnumerable<IPersistentResponse> FlushUsersUpdateResponses(IEnumerable<string> userIds, IEnumerable<UserUpdateType> updateTypes);

        /// <summary>
        /// Generates the <see cref="ConversationComposingStateResponse"/> and prepares it for sending.
        /// </summary>
        /// <returns>
        /// The <see cref="ConversationComposingStateResponse"/> representing a specific conversation composing state.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId);

        /// <summary>
        /// Generates the <see cref="CallStateUpdateResponse"/> and prepares it for sending.
        /// </summary>
        /// <param name="callIds">List of updated calls callIds</param>
        /// <returns>
        /// The <see cref="CallStateUpdateResponse"/> as persistent response representing the call state update.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushCallsUpdateResponses(IEnumerable<string> callIds);

        /// <summary>
        /// Generate a list of <see cref="GroupAliasUpdateResponse"/>
        /// representing updates to the <see cref="IGroupAliasModel">GroupAliasModel</see>
        /// owned by this instance that was specified by the given the <paramref name="groupId"/>.
        /// </summary>
        /// <param name="groupId">
        /// The ID of the <see cref="IGroupAliasModel">GroupAliasModel</see> for which to get updates.
        /// </param>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushGroupAliasUpdateResponses(string groupId);

        /// <summary>
        /// Generate a list of all <see cref="SessionConfigurationUpdateResponse"/>
        /// representing updates to the <see cref="ISessionConfigurationModel"/>. 
        /// </summary>
        /// <returns>
        /// The list of <see cref="AbstractResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses();

        /// <summary>
        /// Generates the error responses pertaining to <see cref="GroupLeaveEvent"/>
        /// representing response for information about an attempt to kick a user by another user has occurred.
        /// </summary>
        /// <param name="groupLeaveEvent">The <see cref="GroupLeaveEvent"/> for which to get updates.</param>
        /// <returns>
        /// The list of <see cref="GroupFaultResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> GenerateKickedErrorResponses(GroupLeaveEvent groupLeaveEvent);

        /// <summary>
        /// Generates the error responses
        /// representing for information about an error has occurred.
        /// </summary>
        /// <param name="errorEvent">The <see cref="ErrorEvent"/> being resolved</param>
        /// <returns>
        /// The list of responses to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> GenerateResponses(ErrorEvent errorEvent);

        /// <summary>
        /// Generates an error response based on passed error category and reason
        /// </summary>
        /// <param name="errorType">Category of error</param>
        /// <param name="errorCode">Reason code for error</param>
        /// <param name="destination">Error destination Uri</param>
        /// <returns>List of errors</returns>
        IEnumerable<IPersistentResponse> GenerateErrorResponses(ErrorType errorType, ErrorCode errorCode, string destination);

        /// <summary>
        /// Generates the responses pertaining to <see cref="GroupDirectoryListEvent"/> that has been received.
        /// </summary>
        /// <param name="groupDirectoryListEvent">The <see cref="GroupDirectoryListEvent"/> describing the new group sync state.</param>
        /// <returns>
        /// The list of <see cref="IPersistentResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> GenerateResponses(GroupDirectoryListEvent groupDirectoryListEvent);

        /// <summary>
        /// Generates the responses pertaining to <see cref="UserDirectoryListEvent"/> that has been received.
        /// </summary>
        /// <param name="userDirectoryListEvent">The <see cref="UserDirectoryListEvent"/> describing the new user sync state.</param>
        /// <returns>
        /// The list of <see cref="IPersistentResponse"/> objects to be returned.
        /// </returns>
        IEnumerable<IPersistentResponse> GenerateResponses(UserDirectoryListEvent userDirectoryListEvent);
    }
}
