using System;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using SupportedModalities = CaldaVex.Core.Collaboration.Connectors.SupportedModalities;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// This is a helper class that implements asynchronous functionality to get the state of a specified channel.
    /// </summary>
    /// @since 11.3.828
    /// @esterpackage
    /// @analyzed 11.3.828
    internal sealed class GetChannelStateAsyncResult : AbstractAgentAsyncResult<ChannelState>
    {
        /// <summary>
        /// Uri of channel.
        /// </summary>
        private readonly Uri channelId;

        /// <summary>
        /// Connector object to call request APIs.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// Event router object being used to receive chat events.
        /// </summary>
        private readonly IChatEventRouter chatEventRouter;

        /// <summary>
        /// Translates between the caller's channel URIs and the chat system's channel IDs.
        /// </summary>
        private readonly IChannelService channelService;

        /// <summary>
        /// Channel ID in chat-system form. Incoming user and group events are matched against it,
        /// ignoring case.
        /// </summary>
        private string translatedChannelId;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetChannelStateAsyncResult"/> class.
        /// </summary>
        /// <param name="channelId">The unique channel identifier.</param>
        /// <param name="connector">The connector object under whose context the channel must be represented.</param>
        /// <param name="chatEventRouter">The chat event router to receive chat events from.</param>
        /// @since 11.3.828
        public GetChannelStateAsyncResult(Uri channelId, IConnector connector, IChatEventRouter chatEventRouter, IChannelService channelService, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.channelId = channelId;
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
        }

        /// <summary>
        /// Performs cleanup operations when the <see cref="GetChannelStateAsyncResult"/> completes.
        /// </summary>
        /// @since 11.3.828
        protected override void OnComplete()
        {
            if (this.chatEventRouter != null)
            {
                this.chatEventRouter.UserInfoEventReceived -= OnUserInfoEventReceived;
                this.chatEventRouter.GroupInfoEventReceived -= OnGroupInfoEventReceived;
                this.chatEventRouter.ErrorEventReceived -= OnErrorEventReceived;
            }
        }

        /// <summary>
        /// Processes the event.
        /// </summary>
        /// @since 17.3.1
        protected override void Process()
        {
            Logger.Verbose("Processing operation to get state of channel with ID '{0}'.", channelId);
            var operation = string.Format("get state of channel with ID '{0}'", channelId);
            if (!CheckAgentIsActive(operation)) return;
            if (!CheckAgentHasChannel(channelId, operation)) return;
            if (!CheckAgentHasActiveChannel(channelId, operation)) return;

            // Fetch the additional remote info based on the type of channel. Name is fetched when we do getChannel.
            this.translatedChannelId = this.channelService.TranslateApiChannelUri(channelId);
            // All three handlers are attached before any request is sent, so a reply that arrives
            // quickly is not missed.
            this.chatEventRouter.ErrorEventReceived += OnErrorEventReceived;
            this.chatEventRouter.GroupInfoEventReceived += OnGroupInfoEventReceived;
            this.chatEventRouter.UserInfoEventReceived += OnUserInfoEventReceived;
            // The channel type is chosen by the prefix of the translated ID and is only followed
            // when the agent supports that modality. Group (chat room) is tested before user.
            if (AgentStateProvider.SupportedModalities.HasFlag(SupportedModalities.GroupChat) && this.translatedChannelId.StartsWith(this.channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
            {
                Logger.Verbose("Requesting group information for channel '{0}' with translated ID '{1}'.", channelId, this.translatedChannelId);
                // RequestGroupInfo takes an array, so the single ID is wrapped as a one-element
                // array.
                this.connector.RequestGroupInfo(this.translatedChannelId.ToEnumerable<string>().ToArray());
            }
            else if (AgentStateProvider.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging) && this.translatedChannelId.StartsWith(this.channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
            {
                Logger.Verbose("Requesting user information for channel '{0}' with translated ID '{1}'.", channelId, this.translatedChannelId);
                this.connector.RequestUserInfo(this.translatedChannelId.ToEnumerable());
            }
            else
            {
                Logger.Verbose("Completing with empty state as there is no available channel state provider for channel '{0}' with translated ID '{1}'.", channelId, this.translatedChannelId);
                // A channel whose type is unsupported or unrecognised gets an empty state rather
                // than an error.
                Complete(CompletedSynchronously, new ChannelState());
            }
        }

        /// <summary>
        /// Converts a Connector <see cref="PresenceState"/> into the design <see cref="PresenceState"/>.
        /// </summary>
        /// <param name="presence">The connector <see cref="PresenceState"/> object.</param>
        /// <returns>The corresponding design <see cref="PresenceState"/> object.</returns>
        /// @since 11.3.828
        private static PresenceState TranslatePresence(PresenceStateDescriptionPair presence)
        {
            // Missing presence data maps to Unknown, as does any connector state not listed below.
            if (presence == null) return PresenceState.Unknown;
            switch (presence.State)
            {
                case Compatibility.Model.Contacts.PresenceState.Available:     return PresenceState.Available;
                case Compatibility.Model.Contacts.PresenceState.AvailableIdle: return PresenceState.AvailableIdle;
                case Compatibility.Model.Contacts.PresenceState.Away:          return PresenceState.Away;
                case Compatibility.Model.Contacts.PresenceState.BeRightBack:   return PresenceState.BeRightBack;
                case Compatibility.Model.Contacts.PresenceState.Busy:          return PresenceState.Busy;
                case Compatibility.Model.Contacts.PresenceState.BusyIdle:      return PresenceState.BusyIdle;
                case Compatibility.Model.Contacts.PresenceState.DoNotDisturb:  return PresenceState.DoNotDisturb;
                case Compatibility.Model.Contacts.PresenceState.Offline:       return PresenceState.Offline;
                case Compatibility.Model.Contacts.PresenceState.Unknown:       return PresenceState.Unknown;
                default: return PresenceState.Unknown;
            }
        }

        /// <summary>
        /// Converts a Connector <see cref="UserInfoEvent"/> object into a <see cref="ChannelState"/> object.
        /// </summary>
        /// <param name="userInfoEvent">The Connector <see cref="UserInfoEvent"/> object.</param>
        /// <returns>The corresponding <see cref="ChannelState"/> object.</returns>
        /// @since 11.3.828
        private static ChannelState GetChannelState(UserInfoEvent userInfoEvent)
        {
            return new ChannelState
            {
                Presence = TranslatePresence(userInfoEvent.User.Presence),
                PresenceText = userInfoEvent.User.Presence != null ? userInfoEvent.User.Presence.Description : "Unknown"
            };
        }

        /// <summary>
        /// Converts a Connector <see cref="GroupInfoEvent"/> object into a <see cref="ChannelState"/> object.
        /// </summary>
        /// <param name="groupInfoEvent">The Connector <see cref="GroupInfoEvent"/> object.</param>
        /// <returns>The corresponding <see cref="ChannelState"/> object.</returns>
        /// @since 11.3.828
        private static ChannelState GetChannelState(GroupInfoEvent groupInfoEvent)
        {
            // Group channels report only their subject; presence fields stay at their defaults.
            return new ChannelState
            {
                Subject = groupInfoEvent.Group.Subject
            };
        }

        /// <summary>
        /// Handles a received <see cref="GroupInfoEvent"/> object.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="chatEventEventArgs">The event argument.</param>
        /// @since 11.3.828
        private void OnGroupInfoEventReceived(object sender, ChatEventEventArgs<GroupInfoEvent> chatEventEventArgs)
        {
            var receivedEvent = chatEventEventArgs.ChatEvent;
            // Group info can arrive for other reasons, so only the event for this channel's ID
            // completes the operation.
            if (this.translatedChannelId.Equals(receivedEvent.Group.Id, StringComparison.OrdinalIgnoreCase))
            {
                var result = GetChannelState(receivedEvent);
                Logger.Verbose("Successfully fetched information for group channel with ID '{0}' (channel state: '{1}').", channelId, result);
                Complete(false, result);
            }
        }

        /// <summary>
        /// Handles a received <see cref="UserInfoEvent"/> object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="chatEventEventArgs">The event argument.</param>
        /// @since 11.3.828
        private void OnUserInfoEventReceived(object sender, ChatEventEventArgs<UserInfoEvent> chatEventEventArgs)
        {
            var receivedEvent = chatEventEventArgs.ChatEvent;
            if (this.translatedChannelId.Equals(receivedEvent.User.UserId, StringComparison.OrdinalIgnoreCase))
            {
                var result = GetChannelState(receivedEvent);
                Logger.Verbose("Successfully fetched information for user channel with ID '{0}' (channel state name: '{1}').", channelId, result);
                Complete(false, result);
            }
        }

        /// <summary>
        /// Handles a received <see cref="ErrorEvent"/> object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="chatEventEventArgs">The event argument.</param>
        /// @since 11.3.828
        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var receivedEvent = chatEventEventArgs.ChatEvent;

            // Errors are not matched to this channel, so any user-info or group-list failure seen
            // while this operation is waiting completes it with that failure.
            if (string.Equals(receivedEvent.Error, ErrorType.RequestUserInfoFailed.ToString(), StringComparison.Ordinal))
            {
                Logger.Verbose("Failed to get user channel by ID '{0}'; '{1}'.", channelId, receivedEvent.Description);
                Complete(false, new ChannelRequestFailedException(receivedEvent.Description));
            }
            else if (string.Equals(receivedEvent.Error, ErrorType.RequestGroupListFailed.ToString(), StringComparison.Ordinal))
            {
                Logger.Verbose("Failed to get chat room channel by ID '{0}'; '{1}'.", channelId, receivedEvent.Description);
                Complete(false, new ChannelRequestFailedException(receivedEvent.Description));
            }
        }
    }
}
