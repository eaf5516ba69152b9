/*
 * Looks up one channel by its API URI and returns a Channel built from the chat connection's user
 * or group information. Process checks that the agent is active and owns the channel, subscribes
 * to the shared event router, then sends a user-info or group-info request, depending on the
 * prefix of the translated ID. The answer comes back later on an event handler. The handler
 * matches the event against translatedChannelId, builds the Channel and completes the result.
 * OnComplete removes all three handlers so later events on the router no longer reach this
 * instance.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Common.Logging;
    using Common.Utilities;
    using Compatibility.Connectors;
    using Compatibility.Model.Events;
    using ErrorEvent = Compatibility.Model.Events.ErrorEvent;

    internal sealed class GetChannelByIdAsyncResult : AbstractAgentAsyncResult<Channel>
    {
        /// <summary>
        /// The channel URI as the API caller gave it; it is used for the preconditions and in log
        /// messages, while matching uses translatedChannelId.
        /// </summary>
        private readonly Uri channelId;

        private readonly IConnector connector;

        private readonly IChatEventRouter chatEventRouter;

        private readonly IChannelService channelService;

        /// <summary>
        /// Set in Process and read by the event handlers to pick out the event answering this
        /// request. It stays null if Process returns early, and no handlers are attached in that
        /// case.
        /// </summary>
        private String translatedChannelId;

        public GetChannelByIdAsyncResult(
            Uri channelId,
            IConnector connector,
            IChatEventRouter chatEventRouter,
            IChannelService channelService,
            IAgentStateProvider agentStateProvider,
            IChannelProvider channelProvider,
            TimeSpan processTimeout,
            AsyncCallback callback,
            Object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.channelId = channelId;
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
        }

        /// <summary>
        /// If any of the three checks fails, Process returns before subscribing or sending a
        /// request, so no handler ever runs for this instance.
        /// </summary>
        protected override void Process()
        {
            Logger.Verbose("Processing operation to get channel by ID '{0}'.", this.channelId);

            String operationName = String.Format("get channel by ID '{0}'", this.channelId);

            if (!this.CheckAgentIsActive(operationName))
            {
                return;
            }

            if (!this.CheckAgentHasChannel(this.channelId, operationName))
            {
                return;
            }

            if (!this.CheckAgentHasActiveChannel(this.channelId, operationName))
            {
                return;
            }

            // Handlers are attached before the request is sent, so a reply that arrives quickly is
            // not missed.
            this.chatEventRouter.ErrorEventReceived += this.OnErrorEventReceived;
            this.chatEventRouter.UserInfoEventReceived += this.OnUserInfoEventReceived;
            this.chatEventRouter.GroupInfoEventReceived += this.OnGroupInfoEventReceived;

            this.translatedChannelId = this.channelService.TranslateApiChannelUri(this.channelId);

            // The user prefix is tested first, so an ID that starts with both prefixes is treated
            // as a user. Both tests are case-sensitive ordinal comparisons.
            if (this.translatedChannelId.StartsWith(this.channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
            {
                Logger.Verbose("Requesting user information for channel '{0}' with translated ID '{1}'.", this.channelId, this.translatedChannelId);
                this.connector.RequestUserInfo(this.translatedChannelId.ToEnumerable());
            }
            else if (this.translatedChannelId.StartsWith(this.channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
            {
                Logger.Verbose("Requesting group information for channel '{0}' with translated ID '{1}'.", this.channelId, this.translatedChannelId);
                // Only one ID is requested. Unlike the user request, the group request is passed
                // as an array.
                this.connector.RequestGroupInfo(this.translatedChannelId.ToEnumerable().ToArray());
            }

            // If the translated ID doesn't match either known pattern, the async result will not be completed. It will eventually time out.
        }

        /// <summary>
        /// Unsubscribes all three handlers, mirroring the subscriptions in Process; the null check
        /// guards a router that was never supplied.
        /// </summary>
        protected override void OnComplete()
        {
            if (this.chatEventRouter != null)
            {
                this.chatEventRouter.UserInfoEventReceived -= this.OnUserInfoEventReceived;
                this.chatEventRouter.GroupInfoEventReceived -= this.OnGroupInfoEventReceived;
                this.chatEventRouter.ErrorEventReceived -= this.OnErrorEventReceived;
            }
        }

        /// <summary>
        /// Builds the result for a user channel. File posting is always reported as unsupported,
        /// and the Id is translated back from the chat-connection user ID into an API URI string.
        /// </summary>
        private Channel GetChannel(UserInfoEvent userInfo)
        {
            var channel = new Channel
            {
                CanAcceptFiles = false,
                DisplayName = userInfo.User.DisplayName,
                EmailAddress = userInfo.User.Email,
                Id = this.channelService.TranslateChatConnectionChannelUri(userInfo.User.UserId).AbsoluteUri,
                MaxMessageLength = this.connector.GetMessageMaxLength(),
                MaxStoryLength = this.connector.GetStoryMaxLength()
            };

            return channel;
        }

        /// <summary>
        /// Builds the result for a group channel, taking file posting, description, name and
        /// subject from the group. The message and story limits come from the connector, as they do
        /// for users.
        /// </summary>
        private Channel GetChannel(GroupInfoEvent groupInfo)
        {
            var channel = new Channel
            {
                CanAcceptFiles = groupInfo.Group.EnableFilePost,
                Description = groupInfo.Group.Description,
                DisplayName = groupInfo.Group.Name,
                Id = this.channelService.TranslateChatConnectionChannelUri(groupInfo.Group.Id).AbsoluteUri,
                Subject = groupInfo.Group.Subject,
                MaxMessageLength = this.connector.GetMessageMaxLength(),
                MaxStoryLength = this.connector.GetStoryMaxLength()
            };

            return channel;
        }

        [SuppressMessage("Microsoft.ReliabilityBreakingChanges", "RCS1163:UnusedParameter.", Justification = "Retained due to naming convention.")]
        private void OnGroupInfoEventReceived(
            Object sender,
            ChatEventEventArgs<GroupInfoEvent> chatEventEventArgs)
        {
            GroupInfoEvent groupInfoEvent = chatEventEventArgs.ChatEvent;

            // The router is shared, so group events for other IDs arrive here too. Those are
            // ignored and the result stays pending; the comparison ignores case.
            if (groupInfoEvent.Group.Id.Equals(this.translatedChannelId, StringComparison.OrdinalIgnoreCase))
            {
                Channel channel = this.GetChannel(groupInfoEvent);
                Logger.Verbose("Successfully fetched information for group channel with ID '{0}' (channel display name: '{1}').", this.channelId, channel.DisplayName);
                this.Complete(false, channel);
            }
        }

        [SuppressMessage("Microsoft.ReliabilityBreakingChanges", "RCS1163:UnusedParameter.", Justification = "Retained due to naming convention.")]
        private void OnUserInfoEventReceived(
            Object sender,
            ChatEventEventArgs<UserInfoEvent> chatEventEventArgs)
        {
            UserInfoEvent userInfoEvent = chatEventEventArgs.ChatEvent;

            // Same filtering as for groups: only a user event whose UserId equals
            // translatedChannelId, ignoring case, completes the result.
            if (userInfoEvent.User.UserId.Equals(this.translatedChannelId, StringComparison.OrdinalIgnoreCase))
            {
                Channel channel = this.GetChannel(userInfoEvent);
                Logger.Verbose("Successfully fetched information for user channel with ID '{0}' (channel display name: '{1}').", this.channelId, channel.DisplayName);
                this.Complete(false, channel);
            }
        }

        [SuppressMessage("Microsoft.ReliabilityBreakingChanges", "RCS1163:UnusedParameter.", Justification = "Retained due to naming convention.")]
        private void OnErrorEventReceived(
            Object sender,
            ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            // Error events carry no channel ID, so any matching error completes this result,
            // whichever request caused it. Error types other than the two tested here are ignored.
            ErrorEvent errorEvent = chatEventEventArgs.ChatEvent;

            // Errors are matched by comparing the error string with the enum member's name,
            // ordinal and case-sensitive. The event's Description becomes the exception message.
            if (String.Equals(errorEvent.Error, ErrorType.RequestUserInfoFailed.ToString(), StringComparison.Ordinal))
            {
                Logger.Verbose("Failed to get user channel by ID '{0}'; '{1}'.", this.channelId, errorEvent.Description);

                this.Complete(
                    false,
                    new ChannelRequestFailedException(errorEvent.Description));
            }
            else if (String.Equals(errorEvent.Error, ErrorType.RequestGroupListFailed.ToString(), StringComparison.Ordinal))
            {
                Logger.Verbose("Failed to get chat room channel by ID '{0}'; '{1}'.", this.channelId, errorEvent.Description);

                this.Complete(
                    false,
                    new ChannelRequestFailedException(errorEvent.Description));
            }
        }
    }
}
