using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Base of the delta change policies. A changed conversation unread count schedules the unread
    /// notifications task, so the unread counts reach the device even while no response is sent for
    /// the change itself; every other change is ignored unless a subclass overrides its handler.
    /// </summary>
    internal abstract class BaseDeltaChangePolicy : IDeltaChangePolicy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDeltaChangePolicy"/> class.
        /// </summary>
        /// <param name="unreadNotificationsScheduler">The timer that runs the unread notifications task.</param>
        protected BaseDeltaChangePolicy(IScheduledTaskTimer unreadNotificationsScheduler)
        {
            AssertionHelper.NotNull(unreadNotificationsScheduler, "unreadNotificationsScheduler");

            UnreadNotificationsScheduler = unreadNotificationsScheduler;
        }

        /// <summary>
        /// Gets the timer that runs the unread notifications task.
        /// </summary>
        protected IScheduledTaskTimer UnreadNotificationsScheduler { get; }

        /// <summary>
        /// Handles a change to the delta of the calls.
        /// </summary>
        public virtual void HandleCallsDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of the client preferences.
        /// </summary>
        public virtual void HandleClientPreferencesDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of the contacts.
        /// </summary>
        public virtual void HandleContactsDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of the composing states of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        public virtual void HandleConversationComposingStateDeltaChange(string conversationId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the message summary of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        public virtual void HandleConversationMessageSummaryDeltaChange(string conversationId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the messages of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        public virtual void HandleConversationMessagesDeltaChange(string conversationId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the unread count of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        /// <param name="unreadCountChangeReason">The reason the unread count changed.</param>
        public virtual void HandleConversationUnreadCountDeltaChange(string conversationId, UnreadCountChangeReason unreadCountChangeReason)
        {
            UnreadNotificationsScheduler.Schedule();
        }

        /// <summary>
        /// Handles a change to the delta of the desktop contacts.
        /// </summary>
        public virtual void HandleDesktopContactsDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of the desktop groups.
        /// </summary>
        public virtual void HandleDesktopGroupsDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of the messages of a filter.
        /// </summary>
        /// <param name="filterId">The ID of the filter.</param>
        public virtual void HandleFilterMessagesDeltaChange(string filterId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the unread count of a filter.
        /// </summary>
        /// <param name="filterId">The ID of the filter.</param>
        public virtual void HandleFilterUnreadCountDeltaChange(string filterId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the local user's alias in a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        public virtual void HandleGroupAliasDeltaChange(string groupId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        public virtual void HandleGroupDeltaChange(string groupId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the participants of a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        public virtual void HandleGroupParticipantsDeltaChange(string groupId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the hashtags of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        public virtual void HandleHashtagsDeltaChange(string conversationId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        public virtual void HandleMultipartyDeltaChange(string multipartyChatId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the participants of a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        public virtual void HandleMultipartyParticipantsDeltaChange(string multipartyChatId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the notification preferences.
        /// </summary>
        public virtual void HandleNotificationPreferencesDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of the state of a private chat.
        /// </summary>
        /// <param name="chatId">The ID of the chat.</param>
        public virtual void HandlePrivateChatStateDeltaChange(string chatId)
        {
        }

        /// <summary>
        /// Handles a change to the delta of the session configuration.
        /// </summary>
        public virtual void HandleSessionConfigurationDeltaChange()
        {
        }

        /// <summary>
        /// Handles a change to the delta of a user.
        /// </summary>
        /// <param name="userId">The ID of the user.</param>
        public virtual void HandleUsersDeltaChange(string userId)
        {
        }
    }
}
