/*
 * Tracks the channels an agent is provisioned for and moves each one through the Activating,
 * Active and Idle states against a chat connector. Agent state changes attach or detach the chat
 * event handlers. On activation, every provisioned channel is translated to a chat-connection ID,
 * and the agent subscribes to the users and joins the chat rooms; SetChannels does the same for
 * channels added later and leaves rooms that were removed. Replies from the chat event router then
 * mark channels Active or Idle, and successes and leaves queue ChannelStateEvent entries on the
 * buffered event queue. The states, the pending sets and the channel list are shared by all of
 * these handlers.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using CaldaVex.Core.Common.Collections;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

    /// <summary>
    /// Acts both as the manager that changes the channel set and as the IChannelProvider that the
    /// agent async results query in their checks.
    /// </summary>
    internal sealed class AgentChannelManager : IAgentChannelManager, IChannelProvider
    {
        private readonly IAgentConnectionManager agentConnectionManager;
        private readonly IAgentStateProvider agentStateProvider;
        private readonly IChannelService channelService;
        private readonly IBufferedEventQueue eventQueue;
        /// <summary>
        /// Keyed by API channel URI through UriEqualityComparer, so URIs that differ only in letter
        /// case share one entry. A channel with no entry is not tracked yet: ActiveChannels omits
        /// it and SetChannels sends no leave for it.
        /// </summary>
        private readonly IDictionary<Uri, ChannelProvisionedState> provisionedChannelStates;

        /// <summary>
        /// These two sets hold lower-cased chat-connection IDs that are still waiting for a reply:
        /// users waiting for a user-info reply and rooms waiting for a join confirmation. Replies
        /// and failures remove entries.
        /// </summary>
        private readonly HashSet<string> usersToSubscribeTo = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> chatRoomsToJoin = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// User IDs already subscribed on the connector; SetChannels uses this set to request user
        /// info instead of subscribing a second time.
        /// </summary>
        private readonly HashSet<string> subscribedUserIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Replaced as a whole by SetChannels, and readers only ever get copies.
        /// </summary>
        private IList<Uri> provisionedChannels;

        public AgentChannelManager(IChannelService channelService, IEnumerable<Uri> provisionedChannels, IAgentStateProvider agentStateProvider, IAgentConnectionManager agentConnectionManager, IBufferedEventQueue eventQueue)
        {
            this.channelService = channelService;
            this.agentStateProvider = agentStateProvider;
            this.agentConnectionManager = agentConnectionManager;
            this.eventQueue = eventQueue;

            // Copied so that later changes to the caller's sequence do not alter the provisioned
            // set.
            this.provisionedChannels = provisionedChannels.ToList();
            provisionedChannelStates = new Dictionary<Uri, ChannelProvisionedState>(UriEqualityComparer);

            // The chat event handlers are attached only when this event reports Activating;
            // Dispose detaches this subscription.
            this.agentStateProvider.StateChanged += OnAgentStateChanged;
        }

        /// <summary>
        /// A provisioned channel with no state entry, for example before activation or after the
        /// states are cleared on deactivation, is not counted as active.
        /// </summary>
        public IEnumerable<Uri> ActiveChannels => provisionedChannels.Where(pc => provisionedChannelStates.ContainsKey(pc) && provisionedChannelStates[pc] == ChannelProvisionedState.Active).ToList();

        public IEnumerable<Uri> ProvisionedChannels => provisionedChannels.ToList();

        /// <summary>
        /// Returns a snapshot that uses the same case-insensitive comparer, so callers can look up
        /// by URI without touching the live dictionary.
        /// </summary>
        public IDictionary<Uri, ChannelProvisionedState> ProvisionedChannelStates => new Dictionary<Uri, ChannelProvisionedState>(provisionedChannelStates, UriEqualityComparer);

        /// <summary>
        /// Two URIs are equal when their absolute URIs match ignoring case, and the hash
        /// lower-cases first so that equal URIs hash alike. For example, URIs whose paths differ
        /// only as Room and room compare equal.
        /// </summary>
        private static readonly IEqualityComparer<Uri> UriEqualityComparer = new FunctionalEqualityComparer<Uri>(
            (uri1, uri2) => uri1.AbsoluteUri.Equals(uri2.AbsoluteUri, StringComparison.OrdinalIgnoreCase),
            uri => uri.AbsoluteUri.ToLowerInvariant().GetHashCode());

        public bool HasActiveChannel(Uri channel)
        {
            // Builds the active list on each call, so the cost grows with the number of
            // provisioned channels.
            return ActiveChannels.Contains(channel, UriEqualityComparer);
        }

        public bool HasChannel(Uri channel)
        {
            return ProvisionedChannels.Contains(channel, UriEqualityComparer);
        }

        public void Dispose()
        {
            agentStateProvider.StateChanged -= OnAgentStateChanged;
        }

        public void SetChannels(IEnumerable<Uri> newChannels)
        {
            // Taken before provisionedChannels is replaced at the end, so both loops compare
            // against the old set.
            var oldChannels = ProvisionedChannels;

            // Example: with old {A, B} and new {B, C}, A is removed here, C is added below, and B
            // keeps its state untouched.
            foreach (var channel in oldChannels.Where(channel => !newChannels.Contains(channel, UriEqualityComparer)))
            {
                if (provisionedChannelStates.ContainsKey(channel))
                {
                    var translatedChannelId = channelService.TranslateApiChannelUri(channel);

                    // Only chat rooms need an explicit leave; a removed user channel just loses
                    // its state entry and stays in subscribedUserIds.
                    if (translatedChannelId.StartsWith(channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
                    {
                        var groupId = translatedChannelId;
                        // An Idle room has no group membership to end, so no leave is sent for it.
                        if (provisionedChannelStates[channel] != ChannelProvisionedState.Idle)
                        {
                            agentConnectionManager.Connector.LeaveGroup(groupId);
                        }
                    }

                    provisionedChannelStates.Remove(channel);
                }
            }

            // Each added channel is translated to its chat-connection ID and sorted by prefix into
            // user or chat-room handling. An ID matching neither prefix sends no request but still
            // gets a state entry.
            foreach (var translatedNewChannelId in newChannels.Where(channel => !oldChannels.Contains(channel, UriEqualityComparer)).Select(channelService.TranslateApiChannelUri))
            {
                if (translatedNewChannelId.StartsWith(channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
                {
                    // A user who is still subscribed only needs their info requested again; the
                    // user-info reply is what marks the channel Active.
                    if (subscribedUserIds.Contains(translatedNewChannelId))
                    {
                        var userId = translatedNewChannelId;
                        agentConnectionManager.Connector.RequestUserInfo(userId.ToEnumerable());
                    }
                    else
                    {
                        subscribedUserIds.Add(translatedNewChannelId);
                        var userId = translatedNewChannelId;
                        agentConnectionManager.Connector.SubscribeUser(userId.ToEnumerable());
                    }
                }
                else if (translatedNewChannelId.StartsWith(channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
                {
                    var groupId = translatedNewChannelId;
                    agentConnectionManager.Connector.JoinGroup(groupId);
                }

                // The state key is derived again from the connection ID so that later replies and
                // errors find this entry. Channels added here are not put into the pending sets.
                var newChannel = channelService.TranslateChatConnectionChannelUri(translatedNewChannelId);
                provisionedChannelStates[newChannel] = ChannelProvisionedState.Activating;
            }

            provisionedChannels = newChannels.ToList();
        }

        private void OnAgentStateChanged(object sender, AgentStateChangedEventArgs agentStateChangedEventArgs)
        {
            // Handlers are attached before the agent becomes Active, so replies to the subscribe
            // and join requests sent on activation are observed.
            if (agentStateChangedEventArgs.NewState == AgentState.Activating)
            {
                agentConnectionManager.ChatEventRouter.ErrorEventReceived += OnErrorEventReceived;
                agentConnectionManager.ChatEventRouter.GroupJoinedEventReceived += OnGroupJoinedEventReceived;
                agentConnectionManager.ChatEventRouter.GroupLeaveEventReceived += OnGroupLeaveEventReceived;
                agentConnectionManager.ChatEventRouter.UserInfoEventReceived += OnUserInfoEventReceived;
            }
            else if (agentStateChangedEventArgs.NewState == AgentState.Deactivating)
            {
                // Deactivation discards all tracking, so the next Active transition rebuilds every
                // state and sends every subscription and join again.
                subscribedUserIds.Clear();
                usersToSubscribeTo.Clear();
                chatRoomsToJoin.Clear();
                provisionedChannelStates.Clear();

                agentConnectionManager.ChatEventRouter.ErrorEventReceived -= OnErrorEventReceived;
                agentConnectionManager.ChatEventRouter.GroupJoinedEventReceived -= OnGroupJoinedEventReceived;
                agentConnectionManager.ChatEventRouter.GroupLeaveEventReceived -= OnGroupLeaveEventReceived;
                agentConnectionManager.ChatEventRouter.UserInfoEventReceived -= OnUserInfoEventReceived;
            }
            else if (agentStateChangedEventArgs.NewState == AgentState.Active)
            {
                // The pending sets get the lower-cased translated ID, while the state key comes
                // from the translated ID as it is; the comparer makes both forms match.
                foreach (var provisionedChannel in provisionedChannels)
                {
                    var translatedChannelId = channelService.TranslateApiChannelUri(provisionedChannel);
                    var translatedIdInLowerCase = translatedChannelId.ToLower(CultureInfo.InvariantCulture);

                    if (translatedChannelId.StartsWith(channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
                    {
                        // Recorded as subscribed up front, so a SetChannels call made before the
                        // reply requests info instead of subscribing twice.
                        subscribedUserIds.Add(translatedIdInLowerCase);
                        usersToSubscribeTo.Add(translatedIdInLowerCase);
                    }
                    else if (translatedChannelId.StartsWith(channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
                    {
                        chatRoomsToJoin.Add(translatedIdInLowerCase);
                    }

                    var newChannel = channelService.TranslateChatConnectionChannelUri(translatedChannelId);
                    provisionedChannelStates[newChannel] = ChannelProvisionedState.Activating;
                }

                Logger.Info("Agent '{0}' will auto-subscribe to {1} provisioned user(s) and auto-join {2} provisioned chat room(s).", agentStateProvider.AgentId, usersToSubscribeTo.Count, chatRoomsToJoin.Count);

                // All pending users go out in a single subscribe call, while rooms are joined one
                // at a time below.
                if (usersToSubscribeTo.Any())
                {
                    agentConnectionManager.Connector.SubscribeUser(usersToSubscribeTo);
                }

                foreach (var chatRoomId in chatRoomsToJoin)
                {
                    // Writes again the entry set above, using the lower-cased ID; the
                    // case-insensitive comparer keeps it as one entry.
                    var groupId = channelService.TranslateChatConnectionChannelUri(chatRoomId);
                    provisionedChannelStates[groupId] = ChannelProvisionedState.Activating;
                    agentConnectionManager.Connector.JoinGroup(chatRoomId);
                }
            }
        }

        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var errorEvent = chatEventEventArgs.ChatEvent;

            // Lower-cased to match the pending sets, which hold lower-cased IDs.
            var destination = errorEvent.Destination.ToLower(CultureInfo.InvariantCulture);

            // Only join failures and subscribe failures are handled, by comparing the error text
            // with the enum member names; all other errors are ignored.
            if (errorEvent.Error == ErrorType.GroupJoinFailed.ToString() ||
                errorEvent.Error == ErrorType.SubscribeUserFailed.ToString())
            {
                HashSet<string> joinedEntities;
                if (errorEvent.Error == ErrorType.GroupJoinFailed.ToString())
                {
                    joinedEntities = chatRoomsToJoin;
                    // A destination may arrive without its prefix. For example, a failed join for
                    // Room1 becomes the room prefix followed by room1 before it is translated.
                    if (!destination.StartsWith(channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
                    {
                        destination = channelService.ChatConnectionChatRoomPrefix + destination;
                    }
                }
                else
                {
                    joinedEntities = usersToSubscribeTo;
                    if (!destination.StartsWith(channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
                    {
                        destination = channelService.ChatConnectionUserPrefix + destination;
                    }
                    // Removed from the subscribed set before the provisioning check, so a later
                    // SetChannels call subscribes the user again.
                    subscribedUserIds.Remove(destination);
                }

                var channelUri = channelService.TranslateChatConnectionChannelUri(destination);
                // Failures for channels that have no state entry leave both the pending set and
                // the states unchanged.
                if (provisionedChannelStates.ContainsKey(channelUri))
                {
                    joinedEntities.Remove(destination);
                    SetChannelIdle(channelUri);
                }
            }
        }

        private void OnUserInfoEventReceived(object sender, ChatEventEventArgs<UserInfoEvent> chatEventEventArgs)
        {
            var userInfoEvent = chatEventEventArgs.ChatEvent;

            if (!userInfoEvent.User.UserId.Equals(agentStateProvider.ChatSystemUserId, StringComparison.OrdinalIgnoreCase))
            {
                // Info about any user other than the agent's own chat account counts as confirming
                // a subscription. The entry is written without checking provisioning, but
                // ActiveChannels still reports only provisioned channels.
                var chatChannelUri = channelService.TranslateChatConnectionChannelUri(userInfoEvent.User.UserId);
                var translatedUserId = userInfoEvent.User.UserId.ToLower(CultureInfo.InvariantCulture);
                usersToSubscribeTo.Remove(translatedUserId);
                ActivateChannel(chatChannelUri);
                // Queues an active ChannelStateEvent stamped with the current Unix time for event
                // subscribers.
                eventQueue.SafeAdd(new ChannelStateEvent { Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now), ChannelId = chatChannelUri.AbsoluteUri, Active = true });
            }
        }

        private void OnGroupJoinedEventReceived(object sender, ChatEventEventArgs<GroupJoinedEvent> chatEventEventArgs)
        {
            var groupJoinedEvent = chatEventEventArgs.ChatEvent;

            // Only the agent's own join confirms a room; joins by other users are ignored.
            if (groupJoinedEvent.User.UserId.Equals(agentStateProvider.ChatSystemUserId, StringComparison.OrdinalIgnoreCase))
            {
                var chatChannelUri = channelService.TranslateChatConnectionChannelUri(groupJoinedEvent.GroupId);
                chatRoomsToJoin.Remove(groupJoinedEvent.GroupId.ToLower(CultureInfo.InvariantCulture));
                ActivateChannel(chatChannelUri);
                eventQueue.SafeAdd(new ChannelStateEvent { Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now), ChannelId = chatChannelUri.AbsoluteUri, Active = true });
            }
        }

        private void OnGroupLeaveEventReceived(object sender, ChatEventEventArgs<GroupLeaveEvent> chatEventEventArgs)
        {
            var groupLeaveEvent = chatEventEventArgs.ChatEvent;

            // Leaves by other members, and events that have no group ID, change nothing.
            if (!groupLeaveEvent.UserId.Equals(agentStateProvider.ChatSystemUserId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (string.IsNullOrEmpty(groupLeaveEvent.GroupId))
            {
                return;
            }

            var chatChannelUri = channelService.TranslateChatConnectionChannelUri(groupLeaveEvent.GroupId);

            // A kicked room that was Active goes back to Activating and is rejoined, so a
            // GroupJoined reply makes it Active again. Otherwise it becomes Idle, and SetChannels
            // then sends no leave for it. Other leave reasons keep the stored state.
            if (groupLeaveEvent.Reason == GroupLeaveReason.Kicked)
            {
                if (provisionedChannelStates[chatChannelUri] == ChannelProvisionedState.Active)
                {
                    provisionedChannelStates[chatChannelUri] = ChannelProvisionedState.Activating;
                    agentConnectionManager.Connector.JoinGroup(groupLeaveEvent.GroupId);
                }
                else
                {
                    provisionedChannelStates[chatChannelUri] = ChannelProvisionedState.Idle;
                }
            }

            // An inactive event is queued for every leave by the agent, including kicks that
            // trigger a rejoin.
            eventQueue.SafeAdd(new ChannelStateEvent { Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now), ChannelId = chatChannelUri.AbsoluteUri, Active = false });
        }

        private void ActivateChannel(Uri channelId)
        {
            // The indexer adds the entry if it is missing or overwrites it; the same holds for
            // SetChannelIdle.
            provisionedChannelStates[channelId] = ChannelProvisionedState.Active;
        }

        private void SetChannelIdle(Uri channelId)
        {
            provisionedChannelStates[channelId] = ChannelProvisionedState.Idle;
        }
    }
}
