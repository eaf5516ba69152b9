/*
 * Bridges a group-chat connector to a legacy front-end by turning connector calls and connector
 * notifications into ChatEvent objects raised through ChatEventAdded. Each public request method
 * is async void. It checks its arguments, awaits one or more connector calls, then reports either
 * a result event or an ErrorEvent, so callers learn the outcome only by listening to
 * ChatEventAdded. The constructor subscribes five connector notifications, whose handlers
 * translate group property, participant, privilege, kick and invitation changes into front-end
 * events, and Dispose removes the same five. Wherever the connector's data leaves out the local
 * user, the logged-on user ID from the shared shim state takes its place.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

    /// <summary>
    /// Provides functionality to facilitate group operation via a shim that translates connector notifications into the events expected
    /// by a legacy front-end.
    /// </summary>
    internal sealed class ShimGroupHelper : IShimGroupHelper
    {
        /// <summary>
        /// Provides the ability to retrieve timestamps created using the system settings.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// The connector that this group helper will use for message operations.
        /// </summary>
        private readonly IShimmableConnector connector;

        /// <summary>
        /// The global settings of the shim.
        /// </summary>
        private readonly IShimConnectorState shimConnectorState;

        /// <summary>
        /// A helper class for performing common shim message operations.
        /// </summary>
        private readonly IShimMessagingHelper shimMessagingHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShimGroupHelper"/> class using the provided signalling connector.
        /// </summary>
        /// <param name="connector">The connector that this group helper will use for message operations.</param>
        /// <param name="shimConnectorState">Stores the global settings of the shim.</param>
        /// <param name="shimMessagingHelper">A helper class for performing common shim message operations.</param>
        /// <param name="timestampProvider">A provider that serves timestamp objects created form the shim's general system settings.</param>
        public ShimGroupHelper(IShimmableConnector connector, IShimConnectorState shimConnectorState, IShimMessagingHelper shimMessagingHelper, ITimestampProvider timestampProvider)
        {
            // Each dependency is checked before any field is assigned, so a missing one fails
            // construction at once. Otherwise it would surface later as a null dereference inside
            // a request method or an event handler.
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(shimConnectorState, "shimConnectorState");
            AssertionHelper.NotNull(shimMessagingHelper, "shimMessagingHelper");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");

            this.connector = connector;
            this.shimMessagingHelper = shimMessagingHelper;
            this.shimConnectorState = shimConnectorState;
            this.timestampProvider = timestampProvider;

            // Subscription comes last, after every field is assigned. A connector notification may
            // arrive as soon as a handler is attached, and the handlers read connector and
            // shimConnectorState.
            RegisterEventHandlers();
        }

        /// <summary>
        /// Registered by the shim to gather <see cref="ChatEvent"/>s emitted by the helper.
        /// </summary>
        public event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

        /// <summary>
        /// Disposes the helper.
        /// </summary>
        public void Dispose()
        {
            // Removes exactly the five handlers that RegisterEventHandlers attaches, and the two
            // lists must be changed together. A handler left attached keeps this helper reachable
            // from the connector and keeps raising ChatEventAdded after disposal.
            this.connector.GroupPropertiesChanged -= OnGroupPropertiesChanged;
            this.connector.GroupParticipantsChanged -= OnParticipantsChanged;
            this.connector.GroupParticipantPrivilegeChanged -= OnParticipantPrivilegeChanged;
            this.connector.GroupSessionKicked -= OnGroupKicked;
            this.connector.InvitationReceived -= OnInvitationReceived;
        }

        /// <summary>
        /// Gets the chat ID associated with a chat of a given name and type from the server.
        /// </summary>
        /// <param name="chatName">The name of the chat to get the ID for.</param>
        /// <param name="chatType">The type of chat to search for using the name.</param>
        public async void GetChatId(string chatName, ChatType chatType)
        {
            // A null name is reported as an ErrorEvent with InvalidChatId and no chat name
            // attached, and the connector is never called. Because the method is async void, this
            // event is the only way the caller hears about the failure.
            if (chatName == null)
            {
                Logger.Error("Failed to get chat ID because chatName argument was null.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.InvalidChatId)));
                return;
            }

            try
            {
                // The legacy ChatType is mapped to the connector's chat type before the lookup. On
                // success, the event pairs the returned ID with the original name and the legacy
                // type, so the front-end can match it to the name it asked about.
                string chatId = await this.connector.GetChatIdAsync(chatName, LegacyToNextGenTypeConverter.ToNextGetChatType(chatType));
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ChatIdRetrievedEvent(chatId, chatName, chatType)));
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Failed to get ID of chat with name '{0}' because an argument was invalid. See inner exception for details.", ex, chatName);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, chatName)));
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to get ID of chat with name '{0}' because the operation was not supported. See inner exception for details. Sending error event.", ex, chatName);
                // NotSupportedException becomes IMDisabled in GetChatId, JoinGroup, LeaveGroup and
                // both group-info methods. The history and search methods report the same
                // exception as NotSupported instead.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.IMDisabled, chatName)));
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to get ID of chat with name '{0}' because the underling connector has been disposed.", ex, chatName);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, chatName)));
            }
            catch (GetGroupMetadataException ex)
            {
                Logger.Error("Failed to get ID of with name '{0}'. See inner exception for details. Sending error event.", ex, chatName);
                // A metadata failure during the lookup is the only case here with a dedicated
                // code, GetGroupMetadataError. Every other failure except NotSupportedException
                // falls back to Unspecified.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.GetGroupMetadataError, chatName)));
            }
            catch (InvalidOperationException ex)
            {
                // ObjectDisposedException derives from InvalidOperationException, which is why its
                // catch has to come before this one. Swapping them would send disposal through
                // this more general branch.
                Logger.Error("Failed to get ID of chat with name '{0}' as the operation is invalid. See inner exception for details. Sending error event.", ex, chatName);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, chatName)));
            }
        }

        /// <summary>
        /// Joins the group of the given ID.
        /// </summary>
        /// <param name="groupId">The ID of the group to join.</param>
        public async void JoinGroup(string groupId)
        {
            // A null ID yields an InvalidGroupId error without any group ID attached, and no join
            // is attempted.
            if (groupId == null)
            {
                Logger.Error("Failed to join group because group ID argument was null.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.InvalidGroupId)));
                return;
            }

            try
            {
                // The join result carries the participants and the group metadata, and
                // SendJoinGroupResponses turns it into a run of events. That call sits inside this
                // try, so its exceptions reach the catches below. For example, Dictionary.Add
                // throws an ArgumentException on a repeated participant ID, and that is then
                // reported as InvalidGroupId.
                var joinGroupResult = await this.connector.JoinGroupAsync(groupId);
                SendJoinGroupResponses(groupId, joinGroupResult);
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Failed to join group with ID '{0}' because an argument was invalid. See the exception for details.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.InvalidGroupId, groupId)));
            }
            catch (GroupJoinException ex)
            {
                // code and reasonDescription start as Unspecified and empty, so a failure reason
                // the switch does not list still produces an error event, just without a specific
                // code or log phrase. Two reasons share NoJoinPermission. Example: GroupDisabled
                // sets code GroupDisabled and a phrase naming it, while an unlisted reason logs
                // only the group ID and sends Unspecified.
                ErrorCode code = ErrorCode.Unspecified;
                var groupJoinFailureException = ex.FailureReason;
                string reasonDescription = string.Empty;

                switch (groupJoinFailureException)
                {
                    case GroupOperationFailureReason.UserUnauthorizedOrGroupDoesNotExist:
                        code = ErrorCode.NoJoinPermission;
                        reasonDescription = $" because the group does not exist or the local user is not authorized. Sending error event with code {code}.";
                        break;
                    case GroupOperationFailureReason.GroupDisabled:
                        code = ErrorCode.GroupDisabled;
                        reasonDescription = $" because the group is disabled. Sending error event with code {code}.";
                        break;
                    case GroupOperationFailureReason.GroupDoesNotExist:
                        code = ErrorCode.GroupNameInvalid;
                        reasonDescription = $" because the group does not exist. Sending error event with code {code}.";
                        break;
                    case GroupOperationFailureReason.NotAuthorized:
                        code = ErrorCode.NoJoinPermission;
                        reasonDescription = $" because the user is not authorised. Sending error event with code {code}.";
                        break;
                }

                // {1} is the reason phrase chosen above. It begins with a space so it reads on
                // from the quoted group ID, and it is empty for unlisted reasons.
                Logger.Error("Failed to join group with ID '{0}'{1}. See the exception for details.", ex, groupId, reasonDescription);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupJoinFailed, code, groupId)));
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to join group with ID '{0}' because the operation was not supported by the underlying connector. See the exception for details. Sending group join error event.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.IMDisabled, groupId)));
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to join group with ID '{0}' because the underlying connector has been disposed. Sending group join error event.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.Unspecified, groupId)));
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to join group with ID '{0}' because the operation was invalid. See the exception for details. Sending group join error event.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupJoinFailed, ErrorCode.Unspecified, groupId)));
            }
        }

        /// <summary>
        /// Leaves the group of the given ID.
        /// </summary>
        /// <param name="groupId">The ID of the group to leave.</param>
        public async void LeaveGroup(string groupId)
        {
            // Same null rule as JoinGroup: an InvalidGroupId error with no ID, and no connector
            // call.
            if (groupId == null)
            {
                Logger.Error("Failed to leave group because group ID argument was null.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupLeaveFailed, ErrorCode.InvalidGroupId)));
                return;
            }

            try
            {
                // The connector's leave returns nothing, so the success event is assembled
                // locally. The group ID fills both the ID and name positions, and the logged-on
                // user fills both user positions, because the local user is the one leaving.
                await this.connector.LeaveGroupAsync(groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupLeaveEvent(groupId, groupId, this.shimConnectorState.LoggedOnUserId, this.shimConnectorState.LoggedOnUserId)));
            }
            catch (GroupLeaveException ex)
            {
                Logger.Error("Failed to leave group with ID '{0}', see inner exception for details.", ex, groupId);
                // A leave-specific failure is reported as ChatRoomNotLeft. The generic exception
                // types below keep the same codes as in JoinGroup.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupLeaveFailed, ErrorCode.ChatRoomNotLeft, groupId)));
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Failed to leave group with ID '{0}' because an argument was invalid. See the exception for details. Sending group leave error event.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupLeaveFailed, ErrorCode.InvalidGroupId, groupId)));
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to leave group with ID '{0}' because the operation is not supported. See the exception for details. Sending group leave error event.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupLeaveFailed, ErrorCode.IMDisabled, groupId)));
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to leave group with ID '{0}' because the group manager was disposed. See the exception for details. Sending group leave error event.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupLeaveFailed, ErrorCode.Unspecified, groupId)));
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to leave group '{0}'.", ex, groupId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GroupLeaveFailed, ErrorCode.Unspecified, groupId)));
            }
        }

        /// <summary>
        /// Requests chat history for the given chat.
        /// </summary>
        /// <param name="chatId">The ID of the chat to request history for.</param>
        /// <param name="lines">The maximum number of messages to request.</param>
        /// <param name="requestId">A request ID to track chat history requests.</param>
        public async void RequestChatHistory(string chatId, int lines, string requestId)
        {
            // Both IDs are required. The resulting error event carries neither of them, so the
            // front-end cannot tie it to a particular request.
            if (chatId == null || requestId == null)
            {
                Logger.Error("Failed to request chat history because an argument was null. Sending chat history error event.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified)));
                return;
            }

            try
            {
                // A count below one, such as 0 or -5, short-circuits with an empty history for the
                // caller's requestId, so the connector is only ever asked for a positive number of
                // messages.
                if (lines < 1)
                {
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ChatHistoryEvent(chatId, new Collection<ChatMessage>(), requestId)));
                    return;
                }

                // The connector's sequence is reversed before conversion, so the front-end
                // receives the messages in the opposite order to the one the connector returned.
                // shimMessagingHelper then turns them into the legacy ChatMessage collection
                // carried by ChatHistoryEvent.
                var messages = await this.connector.GetChatHistoryAsync(chatId, lines);
                messages = messages.Reverse();
                var result = this.shimMessagingHelper.ConvertChatHistoryResults(messages);

                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ChatHistoryEvent(chatId, result, requestId)));
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so it must be caught
                // first. Both produce the same Unspecified event and differ only in the logged
                // wording.
                Logger.Error("Failed to request chat history for chat with ID '{0}' because lines argument has an invalid value. See the exception for details. Sending chat history error event.", ex, chatId);
                // Every error event after the argument check carries requestId and ChatType.Group,
                // so the front-end can match the failure to its pending history request.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified, requestId, ChatType.Group)));
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Failed to request chat history for chat with ID '{0}' because an argument was invalid. See the exception for details. Sending chat history error event.", ex, chatId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified, requestId, ChatType.Group)));
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to request chat history for chat with ID '{0}' because the operation is not supported. See the exception for details. Sending chat history error event.", ex, chatId);
                // Only this branch uses a specific code: a connector that does not support history
                // yields NotSupported rather than Unspecified.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.NotSupported, requestId, ChatType.Group)));
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to request chat history for chat with ID '{0}'. See the exception for details. Sending chat history error event.", ex, chatId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified, requestId, ChatType.Group)));
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to request chat history for chat with ID '{0}' because an invalid operation was attempted. See the exception for details. Sending chat history error event.", ex, chatId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified, requestId, ChatType.Group)));
            }
            catch (GetChatHistoryException ex)
            {
                Logger.Error("Failed to request chat history for chat with ID '{0}'. See the exception for details. Sending chat history error event.", ex, chatId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified, requestId, ChatType.Group)));
            }
        }

        /// <summary>
        /// Requests group information associated with each of the given group IDs.
        /// </summary>
        /// <param name="groupIds">The IDs of the groups to request information results for.</param>
        /// <remarks>
        /// Group info events must be sent for each group with a distinct request ID. The request ID is not present in the Next Gen API
        /// So uniquely identifying each request will not be possible, so will be ignored (not used in the responses sent).
        /// </remarks>
        public async void RequestGroupInfo(string[] groupIds)
        {
            // A null array yields a single error event with no group ID. An empty array yields no
            // event at all, because the loop never runs.
            if (groupIds == null)
            {
                Logger.Error("Failed to request groups information because an argument was null. Sending group info error event.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified)));
                return;
            }

            // Groups are fetched one at a time, each awaited before the next, and each has its own
            // try. A failure for one ID therefore yields an ErrorEvent naming that ID, and the
            // loop moves on. Example: for IDs [a, b] where b is unknown, a GroupInfoEvent for a is
            // followed by an ErrorEvent carrying b.
            foreach (var groupId in groupIds)
            {
                try
                {
                    IEnumerable<IGroupMetadata> metadata = await this.connector.GetGroupMetadataAsync(groupId);
                    // GetGroup fills any gaps with defaults, such as falling back to the ID for
                    // the name, so a group with sparse metadata still produces a complete
                    // GroupInfoEvent.
                    var group = GetGroup(groupId, metadata);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupInfoEvent(group)));
                }
                catch (ArgumentException ex)
                {
                    Logger.Error("Failed to request group information for group with ID '{0}' because an argument was invalid. See the exception for details. Sending group info error event.", ex, groupId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.InvalidGroupId, groupId)));
                }
                catch (NotSupportedException ex)
                {
                    Logger.Error("Failed to request group information for group with ID '{0}' because the operation is not supported. See the exception for details. Sending group info error event.", ex, groupId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.IMDisabled, groupId)));
                }
                catch (ObjectDisposedException ex)
                {
                    Logger.Error("Failed to request group information for group with ID '{0}'. See the exception for details. Sending group info error event.", ex, groupId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.Unspecified, groupId)));
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Error("Failed to request group information for group with ID '{0}' because an invalid operation was attempted. See the exception for details. Sending group info error event.", ex, groupId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.Unspecified, groupId)));
                }
                catch (GetGroupMetadataException ex)
                {
                    Logger.Error("Failed to request group information for group with ID '{0}'. See the exception for details. Sending group info error event.", ex, groupId);
                    // A metadata fetch failure gets GetGroupMetadataError. The argument, disposal
                    // and invalid-operation failures above map to InvalidGroupId, Unspecified and
                    // Unspecified.
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.GetGroupMetadataError, groupId)));
                }
            }
        }

        /// <summary>
        /// Requests group information associated with each of the given group names.
        /// </summary>
        /// <param name="groupNames">The names of the groups to request information results for.</param>
        /// <remarks>
        /// Group info events must be sent for each group with a distinct request ID. The request ID is not present in the Next Gen API
        /// So uniquely identifying each request will not be possible, so will be ignored (not used in the responses sent).
        /// </remarks>
        public async void RequestGroupInfoByName(string[] groupNames)
        {
            // Mirrors RequestGroupInfo: a null array gives one error event with no name, and an
            // empty array gives nothing.
            if (groupNames == null)
            {
                Logger.Error("Failed to request groups information because an argument was null. Sending group info error event.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestChatHistoryFailed, ErrorCode.Unspecified)));
                return;
            }

            foreach (var groupName in groupNames)
            {
                try
                {
                    // The name is first resolved to an ID using the connector's group chat type,
                    // then the metadata is fetched by that ID. A failure in either await lands in
                    // the same catches and is reported under the name, since no ID may exist yet.
                    string groupId = await this.connector.GetChatIdAsync(groupName, Collaboration.Model.ChatType.Group);
                    IEnumerable<IGroupMetadata> metadata = await this.connector.GetGroupMetadataAsync(groupId);
                    var group = GetGroup(groupId, metadata);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupInfoEvent(group)));
                }
                catch (ArgumentException ex)
                {
                    Logger.Error("Failed to request group information for group with name '{0}' because an argument was invalid. See the exception for details. Sending group info error event.", ex, groupName);
                    // Error events here carry the group name where RequestGroupInfo puts an ID,
                    // because the name is what the caller supplied.
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.InvalidGroupId, groupName)));
                }
                catch (NotSupportedException ex)
                {
                    Logger.Error("Failed to request group information for group with name '{0}' because the operation is not supported. See the exception for details. Sending group info error event.", ex, groupName);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.IMDisabled, groupName)));
                }
                catch (ObjectDisposedException ex)
                {
                    Logger.Error("Failed to request group information for group with name '{0}'. See the exception for details.", ex, groupName);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.Unspecified, groupName)));
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Error("Failed to request group information for group with name '{0}' because an invalid operation was attempted. See the exception for details. Sending group info error event.", ex, groupName);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.Unspecified, groupName)));
                }
                catch (GetGroupMetadataException ex)
                {
                    Logger.Error("Failed to request group information for group with name '{0}'. See the exception for details. Sending group info error event.", ex, groupName);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.GetGroupMetadataError, groupName)));
                }
            }
        }

        /// <summary>
        /// Searches the directory for groups matching the specified criteria.
        /// </summary>
        /// <param name="criteria">The search criteria.</param>
        /// <remarks>
        /// Receiver should examine each Group Directory List event and refresh the group list following the final event consuming
        /// entries every pollTime until a shutdown event.
        /// </remarks>
        public async void RequestGroupList(string criteria)
        {
            // A null criteria string gives an error with no criteria attached, and no search is
            // run.
            if (criteria == null)
            {
                Logger.Error("Failed to request group list because of criteria argument was null. Sending group list error event.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.Unspecified)));
                return;
            }

            // The search runs without cancellation. Its failures are read from the result's
            // GlobalErrors below rather than caught.
            var result = await this.connector.SearchGroupsAsync(criteria, null, System.Threading.CancellationToken.None);
            // ToList materialises the errors once, so Any, First and Count all see the same items.
            var errors = result.GlobalErrors.ToList();

            if (errors.Any())
            {
                // The first error alone chooses the error code. The log receives either that
                // single error or, when there are several, an AggregateException holding all of
                // them. Example: for [TimeoutException, ArgumentException], the aggregate of both
                // is logged but TimedOut is raised, because only the first error is tested.
                var innerException = errors.First();
                var exception = errors.Count == 1 ? innerException : new AggregateException("Experienced multiple failures when searching groups, see the inner exceptions for details.", errors);

                // The branches are tested in order, so a subclass is handled by the first branch
                // whose base type it matches. ObjectDisposedException, a subclass of
                // InvalidOperationException, lands here as ServerError. ArgumentNullException
                // takes the ArgumentException branch and becomes Unspecified.
                if (innerException is InvalidOperationException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because the connector is not in a state that can perform a group search other errors. See the exception for details. Sending group list error event.", exception, this.shimConnectorState.LoggedOnUserId);
                    // Only this branch attaches the criteria to its error event. The others send
                    // the code alone.
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.ServerError, criteria)));
                }
                else if (innerException is ArgumentException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because an argument was invalid. See the exception for details. Sending group list error event.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.Unspecified)));
                }
                else if (innerException is GroupSearchException groupSearchException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}'. See the exception for details. Sending group list error event.", exception, this.shimConnectorState.LoggedOnUserId);
                    // Only ServiceBusy gets its own code; every other search failure reason is
                    // reported as ServerError.
                    ErrorCode code = groupSearchException.FailureReason == SearchFailureReason.ServiceBusy ? ErrorCode.SearchServerBusy : ErrorCode.ServerError;
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, code)));
                }
                else if (innerException is NotSupportedException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because the connector does not support this operation. See the exception for details. Sending group list error event.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.NotSupported)));
                }
                else if (innerException is ConnectorException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}'. See the exception for details. Sending group list error event.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.ServerError)));
                }
                else if (innerException is TimeoutException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' as the operation timed out. See the exception for details. Sending group list error event.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.RequestGroupListFailed, ErrorCode.TimedOut)));
                }
                // Returning here means a result with any error never produces a directory list,
                // even if it also holds group values.
                return;
            }

            // Each entry's value carries a group ID and its metadata, which GetGroup turns into a
            // front-end Group. All matches go out in one GroupDirectoryListEvent tagged with the
            // criteria, and a search with no matches still sends that event with an empty list.
            var groups = result.Values.Select(g => GetGroup(g.Value.GroupId, g.Value.Metadata)).ToList();
            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupDirectoryListEvent(criteria, groups)));
        }

        /// <summary>
        /// Searches the conversation history for conversations that match the given search criteria.
        /// </summary>
        /// <param name="options">Search options with any number of fields non-null to specify search criteria.</param>
        /// <param name="searchId">The search ID to pair with results.</param>
        public async void SearchHistory(HistorySearchOptions options, string searchId)
        {
            // Every error event in this method sets Destination to searchId so the front-end can
            // pair the failure with its search. The null check must come before the conversion,
            // which reads options.
            if (options == null)
            {
                Logger.Error("Failed to search history because the options argument was null. Sending a search history error event.");
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.InvalidSearchHistoryParameters) { Destination = searchId }));
                return;
            }

            Collaboration.Connectors.Search.HistorySearchOptions converted;
            try
            {
                // The conversion uses the connector and the timestamp provider. An
                // ArgumentException from it becomes InvalidSearchHistoryParameters, and the search
                // is never started.
                converted = LegacyToNextGenTypeConverter.ToNextGenHistorySearchOptions(options, this.connector, this.timestampProvider);
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Could not retrieve group search results for user '{0}' because an argument was null. See the exception for details.", ex, this.shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.InvalidSearchHistoryParameters) { Destination = searchId }));
                return;
            }

            // As in RequestGroupList, failures come back inside the result rather than being
            // thrown. Per-item failures sit in Errors, whose values are exceptions, and
            // whole-search failures sit in GlobalErrors.
            var result = await this.connector.SearchHistoryAsync(converted, null, System.Threading.CancellationToken.None);
            // errors is a lazy concatenation that puts per-item errors first, so a per-item error
            // outranks a global one when the code is picked. Any, First and Count each walk the
            // sequence again.
            var errors = result.Errors.Select(e => e.Value).Concat(result.GlobalErrors);

            if (errors.Any())
            {
                var innerException = errors.First();
                var exception = errors.Count() == 1 ? innerException : new AggregateException("Experienced multiple failures when searching groups, see the inner exceptions for details.", errors);

                // ArgumentNullException is tested before ArgumentException, and
                // ObjectDisposedException before InvalidOperationException, because each is a
                // subclass of the later type. Reordering them would fold them into the broader
                // branch. Both argument branches end in InvalidSearchHistoryParameters.
                if (innerException is ArgumentNullException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because an argument was null. See the exception for details.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.InvalidSearchHistoryParameters) { Destination = searchId }));
                }
                else if (innerException is ArgumentException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because an argument was invalid. See the exception for details.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.InvalidSearchHistoryParameters) { Destination = searchId }));
                }
                else if (innerException is ObjectDisposedException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because the underlying connector has been disposed. See the exception for details.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.Unspecified) { Destination = searchId }));
                }
                else if (innerException is InvalidOperationException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because of an invalid operation. See the exception for details.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.Unspecified) { Destination = searchId }));
                }
                else if (innerException is NotSupportedException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because the operation is not supported. See the exception for details.", exception, this.shimConnectorState.LoggedOnUserId);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, ErrorCode.NotSupported) { Destination = searchId }));
                }
                else if (innerException is Collaboration.Connectors.HistorySearchException historySearchException)
                {
                    Logger.Error("Could not retrieve group search results for user '{0}' because an error occurred during the history search operation. See the exception for details.", exception, this.shimConnectorState.LoggedOnUserId);
                    // Only ServiceBusy is told apart; any other history search failure reason is
                    // sent as Unspecified.
                    ErrorCode code = historySearchException.FailureReason == SearchFailureReason.ServiceBusy ? ErrorCode.SearchServerBusy : ErrorCode.Unspecified;
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SearchHistoryFailed, code) { Destination = searchId }));
                }
            }

            // The values of result.Values are handed to shimMessagingHelper, and what it returns
            // is raised in a HistorySearchEvent tagged with searchId.
            var history = this.shimMessagingHelper.ConvertHistorySearchResults(result.Values.Values);

            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new HistorySearchEvent(searchId, history)));
        }

        /// <summary>
        /// Converts the given enumerable of <see cref="IGroupMetadata"/> to an equivalent <see cref="Group"/>.
        /// </summary>
        /// <param name="groupId">The ID of the group to set on the returned object.</param>
        /// <param name="metadata">The enumerable of metadata to convert to seed the group with.</param>
        /// <returns>A <see cref="Group"/> containing the largest set of metadata from the given metadata.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="groupId"/> and/or <paramref name="metadata"/> are <c>null</c>.</exception>
        private static Group GetGroup(string groupId, IEnumerable<IGroupMetadata> metadata)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(metadata, nameof(metadata));

            // These defaults apply to any piece the metadata lacks. The name falls back to the
            // group ID; subject, description, add-in and domain stay null; the user count is -1;
            // and file posting stays enabled.
            string name = groupId, subject = null, description = null, add_in = null, domain = null;
            int numberOfUsers = -1;
            bool enabledFilePost = true;

            // Items of the same metadata type overwrite each other, so the last one wins.
            // Unrecognised types are skipped here but still reach the Group through its Metadata
            // property. Example: [Name "Ops", NumberOfUsers 12, Name "Ops2"] yields name "Ops2",
            // 12 users, a null subject and file posting enabled.
            foreach (var meta in metadata)
            {
                if (meta is NameMetadata nameMeta)
                {
                    name = nameMeta.Name;
                }
                else if (meta is DescriptionMetadata descriptionMeta)
                {
                    description = descriptionMeta.Description;
                }
                else if (meta is AddInMetadata addInMeta)
                {
                    add_in = addInMeta.Url;
                }
                else if (meta is FileUploadMetadata fileMeta)
                {
                    enabledFilePost = fileMeta.IsEnabled;
                }
                else if (meta is NumberOfUsersMetadata numberMeta)
                {
                    numberOfUsers = numberMeta.NumberOfUsers;
                }
                else if (meta is TopicMetadata topicMeta)
                {
                    subject = topicMeta.Topic;
                }
                else if (meta is DomainMetadata domainMeta)
                {
                    domain = domainMeta.Domain;
                }
            }

            // Topic metadata becomes the group's subject, and the metadata sequence passed in is
            // attached to the Group unchanged.
            Group group = new Group(name, groupId, subject, numberOfUsers)
            {
                AddIn = add_in,
                Description = description,
                Domain = domain,
                EnableFilePost = enabledFilePost,
                Metadata = metadata,
            };

            return group;
        }

        /// <summary>
        /// Registers event handlers with the signalling connector.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Each handler attached here is detached in Dispose, and both lists must change
            // together. Each handler runs whenever the connector raises the matching event and
            // answers it by raising ChatEventAdded.
            this.connector.GroupPropertiesChanged += OnGroupPropertiesChanged;
            this.connector.GroupParticipantsChanged += OnParticipantsChanged;
            this.connector.GroupParticipantPrivilegeChanged += OnParticipantPrivilegeChanged;
            this.connector.GroupSessionKicked += OnGroupKicked;
            this.connector.InvitationReceived += OnInvitationReceived;
        }

        /// <summary>
        /// Sends group join responses to the shim client indicating all relevant information about the joined group.
        /// </summary>
        /// <param name="groupId">The ID of the group that was joined.</param>
        /// <param name="joinGroupResult">The result of joining a group from the next gen API.</param>
        private void SendJoinGroupResponses(string groupId, JoinGroupResult joinGroupResult)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(joinGroupResult, nameof(joinGroupResult));

            // groupUsers keeps the participants in join-result order for the member list.
            // userSettingMap indexes the same GroupUserDetails objects by user ID so the mode
            // events below can reuse them, and its Add throws on a repeated ID.
            var groupUsers = new List<GroupUserDetails>();
            var userSettingMap = new Dictionary<string, GroupUserDetails>();

            foreach (GroupParticipant participant in joinGroupResult.GroupParticipants)
            {
                // UserName is filled from the user ID. Only a display name is taken from the
                // participant's metadata, and if several display-name items exist, the last one
                // wins.
                GroupUserDetails details = new GroupUserDetails
                {
                    UserId = participant.UserId,
                    UserName = participant.UserId,
                };

                // A participant with null metadata keeps an unset display name rather than failing
                // the join.
                if (participant.UserMetadata != null)
                {
                    foreach (var metadata in participant.UserMetadata)
                    {
                        switch (metadata)
                        {
                            case Collaboration.Model.Users.DisplayNameMetadata displayNameMetadata:
                                details.DisplayName = displayNameMetadata.DisplayName;
                                break;
                        }
                    }
                }

                groupUsers.Add(details);
                userSettingMap.Add(participant.UserId, details);
            }

            // The Group Join API does not return participant details for the local user, so create this manually
            string sessionUsername = this.shimConnectorState.LoggedOnUserId;
            // The local user is compared to the participants without regard to case, so a
            // participant whose ID differs only in case counts as the local user and is not added
            // a second time.
            var localUser = new GroupUserDetails(sessionUsername, sessionUsername, string.Empty);
            if (groupUsers.Any(gu => gu.UserId.Equals(localUser.UserId, StringComparison.OrdinalIgnoreCase)) == false)
            {
                groupUsers.Add(localUser);
                userSettingMap.Add(localUser.UserId, localUser);
            }

            // Defaults for absent metadata: file upload enabled, not an auditorium, and no send
            // permission. Name, topic, description, add-in and domain stay null.
            string groupName = null;
            string groupTopic = null;
            string groupDescription = null;
            string groupAddin = null;
            string groupDomain = null;
            bool fileUpload = true;
            bool isAuditorium = false;
            bool canSendMessage = false;

            // As in GetGroup, a later item of the same type overrides an earlier one, and any type
            // not listed is ignored. Mode and send permission are read only here and do not appear
            // in GetGroup.
            foreach (var metadata in joinGroupResult.Metadata)
            {
                switch (metadata)
                {
                    case NameMetadata nameMetadata:
                        groupName = nameMetadata.Name;
                        break;

                    case TopicMetadata topicMetadata:
                        groupTopic = topicMetadata.Topic;
                        break;

                    case DescriptionMetadata descriptionMetadata:
                        groupDescription = descriptionMetadata.Description;
                        break;

                    case AddInMetadata addInMetadata:
                        groupAddin = addInMetadata.Url;
                        break;

                    case FileUploadMetadata fileUploadMetadata:
                        fileUpload = fileUploadMetadata.IsEnabled;
                        break;

                    case GroupModeMetadata groupModeMetadata:
                        isAuditorium = groupModeMetadata.IsAuditorium;
                        break;

                    case CanSendMessageMetadata messageMetadata:
                        canSendMessage = messageMetadata.CanSendMessage;
                        break;

                    case DomainMetadata domainMetadata:
                        groupDomain = domainMetadata.Domain;
                        break;
                }
            }

            // The Group carries an empty participant list. The roster reaches the front-end
            // separately, through the member list event below.
            Group group = new Group(groupName, groupId, groupTopic, new List<GroupUserDetails>())
            {
                EnableFilePost = fileUpload,
                AddIn = groupAddin,
                Description = groupDescription,
                Domain = groupDomain,
            };

            Logger.Verbose("Adding local join group events for group '{0}' with name '{1}', enable file post '{2}', domain '{3}', description '{4}', topic '{5}', is auditorium '{6}', can chat '{7}', '{8}' group users and add-in '{9}'.", groupId, groupName, fileUpload, groupDomain, groupDescription, groupTopic, isAuditorium, canSendMessage, groupUsers.Count, groupAddin ?? "<none>");

            // The events go out in a fixed order: the local user's join, the full member list, the
            // group info, then any mode events. Example: an auditorium group where the local user
            // may send and one other participant is a manager gives join, member list, info, a
            // presenter mode for the local user, a manager mode for that participant, and finally
            // the auditorium group mode.
            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupJoinedEvent(groupId, group.Name, localUser)));
            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupMemberListEvent(groupId, group.Name, groupUsers, true)));
            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupInfoEvent(group)));

            if (isAuditorium && canSendMessage)
            {
                // Add presenter to the local user to indicate that they can send messages, as the connector/next gen API does not return indicate CanSendMessage
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupMemberModeEvent(groupId, group.Name, userSettingMap[localUser.UserId], new Mode(new[] { ModeValue.SetPresenter }), false, null)));
            }

            // Add manager status, next gen API does not return this information of each other participant
            foreach (var gp in joinGroupResult.GroupParticipants.Where(gp => gp.IsManager))
            {
                // Every participant from the join result was added to userSettingMap in the first
                // loop, so this lookup returns the same details object already sent in the member
                // list.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupMemberModeEvent(groupId, group.Name, userSettingMap[gp.UserId], new Mode(new[] { ModeValue.SetManager }), false, null)));
            }

            // Send auditorium event so client can display correct UI
            if (isAuditorium)
            {
                // Only setting auditorium is ever sent at join time. A group that is not an
                // auditorium gets no group mode event here.
                var auditoriumModes = new List<GroupModeValue> { GroupModeValue.SetAuditorium };
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupModeEvent(groupId, group.Name, new GroupMode(auditoriumModes.ToArray()))));
            }
        }

        /// <summary>
        /// Invoked when the signalling connector receives an invitation to a group.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="invitationReceivedEventArgs">Arguments containing details of the invitation.</param>
        private void OnInvitationReceived(object sender, InvitationReceivedEventArgs invitationReceivedEventArgs)
        {
            Collaboration.Model.Preferences.IInvitationPreference invitation = invitationReceivedEventArgs.Invitation;
            // Only the first invitation display-name item is used. Without one, the target ID
            // doubles as the group name.
            var metadata = invitation.Metadata.FirstOrDefault(m => m is Collaboration.Model.Invitations.DisplayNameMetadata);

            string invitationName = invitation.TargetId;
            if (metadata != null)
            {
                invitationName = (metadata as Collaboration.Model.Invitations.DisplayNameMetadata).DisplayName;
            }

            // The group built here holds only a name and an ID. -1 is passed as the third
            // GroupInvitation argument, and the connector maps the invitation's own ID to the one
            // handed to the front-end. Each notification yields an InviteEvent with exactly one
            // invitation.
            var groupInvitation = new GroupInvitation(new Group(invitationName, invitation.TargetId), invitation.IsNew, -1, this.connector.GetUniqueInvitationId(invitation.InvitationId));
            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new InviteEvent { Invitations = new List<GroupInvitation> { groupInvitation } }));
        }

        /// <summary>
        /// Invoked when the properties of a group change.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="groupPropertiesChangedEventArgs">Arguments containing deals about the updated group properties.</param>
        private void OnGroupPropertiesChanged(object sender, GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            // ToList copies the metadata once, so the count that is logged matches the items that
            // are processed.
            List<IGroupMetadata> metadata = groupPropertiesChangedEventArgs.Metadata.ToList();
            string groupId = groupPropertiesChangedEventArgs.GroupId;

            // The front-end requires 1 event per change, so this is handled when adding the event to the collection rather than by calling the Shim client
            Logger.Verbose("Handling change of '{0}' properties for group '{1}' by building and adding individual events.", metadata.Count, groupId);
            // Topic and description are collected rather than raised, and go out together as one
            // TopicChangedEvent after the loop. Add throws if a single change holds two items for
            // the same part. Mode, add-in and name changes are raised immediately, in metadata
            // order.
            Dictionary<GroupTopicPart, string> topicChange = new Dictionary<GroupTopicPart, string>();
            foreach (var m in metadata)
            {
                if (m is TopicMetadata topicMetadata)
                {
                    topicChange.Add(GroupTopicPart.Subject, topicMetadata.Topic);
                }
                else if (m is DescriptionMetadata descriptionMetadata)
                {
                    topicChange.Add(GroupTopicPart.Description, descriptionMetadata.Description);
                }
                else if (m is GroupModeMetadata modeMetadata)
                {
                    var groupName = string.Empty;
                    // Example: IsAuditorium false gives UnsetAuditorium. The group name stays
                    // empty because the change notification carries only the group ID.
                    var mode = modeMetadata.IsAuditorium ? GroupModeValue.SetAuditorium : GroupModeValue.UnsetAuditorium;
                    Logger.Verbose("Processing group mode metadata change of '{0}' to auditorium enabled '{1}' by adding group mode event with value '{2}'.", groupId, modeMetadata.IsAuditorium, mode);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupModeEvent(groupId, groupName, new GroupMode(new[] { mode }))));
                }
                else if (m is AddInMetadata addInMetadata)
                {
                    Logger.Verbose("Processing add-in metadata change of '{0}' to URL '{1}'.", groupId, addInMetadata.Url);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new AddInChangeEvent(groupId, addInMetadata.Url)));
                }
                else if (m is NameMetadata nameMetadata)
                {
                    Logger.Verbose("Processing name metadata change of '{0}' to '{1}' by adding group name changed event.", groupId, nameMetadata.Name);
                    EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupNameChangedEvent { GroupId = groupId, NewGroupName = nameMetadata.Name }));
                }
            }

            if (topicChange.Count > 0)
            {
                Logger.Verbose("Processing add-in metadata change of '{0}' with '{1}' topic part changes by adding topic changed event.", groupId, topicChange.Count);
                // Raised after every immediate event. Example: [Topic "Q3", Name "Ops",
                // Description "Plans"] raises a GroupNameChangedEvent for "Ops" first, then one
                // TopicChangedEvent with Subject "Q3" and Description "Plans", and an empty first
                // argument.
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new TopicChangedEvent(string.Empty, groupId, topicChange)));
            }
        }

        /// <summary>
        /// Invoked when the signalling connector receives an indication that the local user was kicked from a group session.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="groupKickedEventArgs">Arguments containing the ID of the group the local used was kicked from.</param>
        private void OnGroupKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
        {
            // The kick notification names only the group, so the leave event uses an empty group
            // name and the logged-on user in both user positions. It adds the Kicked reason, which
            // LeaveGroup's own leave event does not pass.
            string groupId = groupKickedEventArgs.GroupId;
            string groupName = string.Empty;
            string localUsername = this.shimConnectorState.LoggedOnUserId;

            Logger.Verbose("Handling group kick for group '{0}' by sending group leave event for local user '{1}'.", groupId, localUsername);
            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupLeaveEvent(groupId, groupName, localUsername, localUsername, GroupLeaveReason.Kicked)));
        }

        /// <summary>
        /// Invoked when one or more participants are added to or removed from a group.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="participantChangedEventArgs">Arguments containing details of the participants that were added/removed.</param>
        private void OnParticipantsChanged(object sender, GroupParticipantChangedEventArgs participantChangedEventArgs)
        {
            string groupId = participantChangedEventArgs.GroupId;
            string name = string.Empty;
            string displayName = string.Empty;

            // The participant's ID fills both the ID and the user name, and the display name stays
            // empty because the notification supplies no name.
            GroupUserDetails incomingUser = new GroupUserDetails(participantChangedEventArgs.Participant.UserId, participantChangedEventArgs.Participant.UserId, displayName);

            // The mode always sets or clears both presenter and manager, so the front-end receives
            // the participant's full privilege state. Example: IsPresenter false and IsManager
            // true give [UnsetPresenter, SetManager].
            Mode mode = new Mode(new[] { participantChangedEventArgs.Participant.IsPresenter ? ModeValue.SetPresenter : ModeValue.UnsetPresenter, participantChangedEventArgs.Participant.IsManager ? ModeValue.SetManager : ModeValue.UnsetManager });
            // IsActive true means the participant joined, and a join event is followed by that
            // participant's mode event. False means they left, and only a leave event is sent,
            // with the user ID in both user positions.
            if (participantChangedEventArgs.IsActive)
            {
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupJoinedEvent(groupId, name, incomingUser)));
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupMemberModeEvent(groupId, name, incomingUser, mode, false, null)));
            }
            else
            {
                EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupLeaveEvent(groupId, name, participantChangedEventArgs.Participant.UserId, participantChangedEventArgs.Participant.UserId)));
            }
        }

        /// <summary>
        /// Invoked when the privileges of a participant change.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="participantPrivilegeChangedEventArgs">Arguments containing details of the user details and their privileges.</param>
        private void OnParticipantPrivilegeChanged(object sender, GroupParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
            var username = this.shimConnectorState.LoggedOnUserId;
            var displayName = string.Empty;

            // The details object is built from the logged-on user's ID, while the presenter and
            // manager flags come from the event's participant. The group name is left empty
            // because the notification carries only the ID.
            GroupUserDetails incomingMessageSender = new GroupUserDetails(username, username, displayName);
            string groupId = participantPrivilegeChangedEventArgs.GroupId;
            string name = string.Empty;
            // Uses the same encoding as OnParticipantsChanged, with both flags always present, so
            // the front-end replaces the whole privilege state in one mode event.
            Mode mode = new Mode(new[] { participantPrivilegeChangedEventArgs.Participant.IsPresenter ? ModeValue.SetPresenter : ModeValue.UnsetPresenter, participantPrivilegeChangedEventArgs.Participant.IsManager ? ModeValue.SetManager : ModeValue.UnsetManager });

            EventUtilities.SafeRaise(this, ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupMemberModeEvent(groupId, name, incomingMessageSender, mode, false, null)));
        }
    }
}
