using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// This is a helper class that implements asynchronous functionality to retrieve all available channels.
    /// </summary>
    /// @since 11.3.828
    /// @esterpackage
    /// @analyzed 11.3.828
    internal sealed class GetChannelsAsyncResult : AbstractAgentAsyncResult<IEnumerable<Channel>>
    {
        /// <summary>
        /// Channels are gathered here as their info events arrive and handed over as the result
        /// once every requested ID has answered.
        /// </summary>
        private readonly List<Channel> channels = new List<Channel>();
        private readonly IConnector connector;
        private readonly IChatEventRouter chatEventRouter;
        private readonly IChannelService channelService;
        /// <summary>
        /// Maps each translated channel ID to whether its info event has arrived yet; keys ignore
        /// case. The operation is complete when every value is true.
        /// </summary>
        private IDictionary<string, bool> requestStatusByChannelId;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetChannelsAsyncResult"/> class.
        /// </summary>
        /// @since 11.3.828
        public GetChannelsAsyncResult(IConnector connector, IChatEventRouter chatEventRouter, IChannelService channelService, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
        }

        /// <summary>
        /// Performs cleanup operations when the <see cref="GetChannelsAsyncResult"/> completes.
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
            Logger.Verbose("Processing operation to get all provisioned channels.");
            var operation = "get all provisioned channels";
            if (!CheckAgentIsActive(operation)) return;

            // Snapshot of the active channels taken once, so the dictionary and the user/group
            // split below work from the same list.
            var channels = ChannelProvider.ActiveChannels.ToArray();

            // With no provisioned channels no requests are sent and no handlers are attached, so
            // the operation completes synchronously with an empty list.
            if (!channels.Any())
            {
                Logger.Verbose("Completing operation to get all provisioned channels with empty channels list as no channels are provisioned.");
                Complete(true, Enumerable.Empty<Channel>());
                return;
            }

            // Every translated ID starts out pending. Duplicate IDs, including ones that differ
            // only in case, make ToDictionary throw.
            this.requestStatusByChannelId = channels.Select(channelService.TranslateApiChannelUri).ToDictionary(channel => channel, channel => false, StringComparer.OrdinalIgnoreCase);
            this.chatEventRouter.ErrorEventReceived += OnErrorEventReceived;
            this.chatEventRouter.UserInfoEventReceived += OnUserInfoEventReceived;
            this.chatEventRouter.GroupInfoEventReceived += OnGroupInfoEventReceived;
            var userIds = new List<string>();
            var groupIds = new List<string>();
            // IDs are sorted by prefix into user and group requests. An ID that matches neither
            // prefix is still pending in the dictionary but is never requested, so no event will
            // ever mark it done.
            foreach (var id in channels.Select(channelService.TranslateApiChannelUri))
            {
                if (id.StartsWith(channelService.ChatConnectionUserPrefix, StringComparison.Ordinal)) userIds.Add(id);
                else if (id.StartsWith(channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal)) groupIds.Add(id);
            }
            Logger.Verbose("Processing operation to get information on '{0}' provisioned channels by requesting channel information for {1} user(s) and {2} group(s).", channels.Count(), userIds.Count, groupIds.Count);
            // Each request is sent only when it has IDs, so no empty user or group query goes out.
            if (userIds.Any()) connector.RequestUserInfo(userIds);
            if (groupIds.Any()) connector.RequestGroupInfo(groupIds.ToArray());
        }


        /// <summary>
        /// Converts a <see cref="UserInfoEvent"/> object into a client SDK Channel type object.
        /// </summary>
        /// <param name="userInfoEvent">The user info event received from the chat system.</param>
        /// <returns>The corresponding client Channel object.</returns>
        /// @since 11.3.828
        private Channel GetChannel(UserInfoEvent userInfoEvent)
        {
            // User channels never accept files; only group channels report a file-post setting.
            return new Channel
            {
                CanAcceptFiles = false,
                DisplayName = userInfoEvent.User.DisplayName,
                EmailAddress = userInfoEvent.User.Email,
                Id = channelService.TranslateChatConnectionChannelUri(userInfoEvent.User.UserId).AbsoluteUri,
                MaxMessageLength = this.connector.GetMessageMaxLength(),
                MaxStoryLength = this.connector.GetStoryMaxLength(),
            };
        }

        /// <summary>
        /// Converts a <see cref="GroupInfoEvent"/> object into a client SDK Channel type object.
        /// </summary>
        /// <param name="groupInfoEvent">The group info event received from the chat system.</param>
        /// <returns>The corresponding client Channel object.</returns>
        /// @since 11.3.828
        private Channel GetChannel(GroupInfoEvent groupInfoEvent)
        {
            return new Channel
            {
                CanAcceptFiles = groupInfoEvent.Group.EnableFilePost,
                Description = groupInfoEvent.Group.Description,
                DisplayName = groupInfoEvent.Group.Name,
                Id = channelService.TranslateChatConnectionChannelUri(groupInfoEvent.Group.Id).AbsoluteUri,
                Subject = groupInfoEvent.Group.Subject,
                MaxMessageLength = this.connector.GetMessageMaxLength(),
                MaxStoryLength = this.connector.GetStoryMaxLength(),
            };
        }

        /// <summary>
        /// Invoked when a <see cref="GroupInfoEvent"/> event is received.
        /// </summary>
        /// <param name="sender">THe sender.</param>
        /// <param name="chatEventEventArgs">The event arguments.</param>
        /// @since 11.3.828
        private void OnGroupInfoEventReceived(object sender, ChatEventEventArgs<GroupInfoEvent> chatEventEventArgs)
        {
            var groupInfoEvent = chatEventEventArgs.ChatEvent;
            var groupId = groupInfoEvent.Group.Id;

            // requestGroupInfo() may be called at other times such as when an invitation is first received so
            // this check is to catch where we are actually only interested in receiving an event that was raised
            // in response to this particular operation.
            if (this.requestStatusByChannelId.ContainsKey(groupId) && !this.requestStatusByChannelId[groupId])
            {
                Logger.Verbose("Received group info event for group {0} as part of operation to request provisioned channels.", groupInfoEvent.Group.Id);
                this.requestStatusByChannelId[groupId] = true;

                var channel = GetChannel(groupInfoEvent);
                this.channels.Add(channel);
            }

            // Runs even for unrelated events; it completes only once every entry is true.
            CheckIfDone();
        }

        /// <summary>
        /// Invoked when a <see cref="UserInfoEvent"/> event is received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="chatEventEventArgs">The event arguments.</param>
        /// @since 11.3.828
        private void OnUserInfoEventReceived(object sender, ChatEventEventArgs<UserInfoEvent> chatEventEventArgs)
        {
            var userInfoEvent = chatEventEventArgs.ChatEvent;
            var userId = userInfoEvent.User.UserId;

            // requestUserInfo() may be called at other times such as when an invitation is first received so
            // this check is to catch where we are actually only interestd in recieving an event that was raised
            // in response to this particular operation
            if (this.requestStatusByChannelId.ContainsKey(userId) && !this.requestStatusByChannelId[userId])
            {
                Logger.Verbose("Received user info event for user {0} as part of operation to request provisioned channels.", userInfoEvent.User.UserId);
                this.requestStatusByChannelId[userId] = true;

                var channel = GetChannel(userInfoEvent);
                this.channels.Add(channel);
            }

            CheckIfDone();
        }

        /// <summary>
        /// Invoked when an <see cref="ErrorEvent"/> event is received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="chatEventEventArgs">The event arguments.</param>
        /// @since 11.3.828
        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var errorEvent = chatEventEventArgs.ChatEvent;
            var channelId = errorEvent.Destination;

            // The error's Destination is matched against the pending channel IDs. An error for a
            // channel that has already answered, or for a channel outside this request, is
            // ignored.
            if (string.Equals(errorEvent.Error, ErrorType.RequestUserInfoFailed.ToString(), StringComparison.Ordinal)
                && this.requestStatusByChannelId.ContainsKey(channelId)
                && !this.requestStatusByChannelId[channelId])
            {
                Logger.Warn("Failed to request user information for channel '{0}' as part of operation to request provisioned channels.", channelId);
                var description = "Failed to request user info: " + errorEvent.Description;
                Logger.Verbose("Failed to request provisioned channels as the operation to request user information for channel '{0}' failed; {1}", channelId, description);
                Complete(false, new ChannelRequestFailedException(description));
                return;
            }

            // Group failures arrive as RequestGroupListFailed, with the same per-channel matching
            // as the user case.
            if (string.Equals(errorEvent.Error, ErrorType.RequestGroupListFailed.ToString(), StringComparison.Ordinal)
                && this.requestStatusByChannelId.ContainsKey(channelId)
                && !this.requestStatusByChannelId[channelId])
            {
                var description = "Failed to request group list: " + errorEvent.Description;
                Logger.Verbose("Failed to request provisioned channels as the operation to request group information for channel '{0}' failed; {1}", channelId, description);
                Complete(false, new ChannelRequestFailedException(description));
            }
        }

        /// <summary>
        /// Checks if all channel information has been retrieved, if it has the operation is completed.
        /// </summary>
        /// @since 11.3.828
        private void CheckIfDone()
        {
            // Done only when every pending ID has been answered; one missing reply leaves the
            // operation to end by timeout.
            if (!this.requestStatusByChannelId.Values.All(s => s)) return;
            Logger.Verbose("Successfully completed operation to retrieve provisioned channels by fetching '{0}' channels.", this.channels.Count);
            Complete(false, this.channels);
        }
    }
}
