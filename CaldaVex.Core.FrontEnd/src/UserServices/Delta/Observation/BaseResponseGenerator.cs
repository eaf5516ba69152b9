using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// An abstract base class for response generators.
    /// </summary>
    internal abstract class BaseResponseGenerator
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="BaseResponseGenerator" /> class.
        /// </summary>
        /// <param name="sessionModel">
        ///     A <see cref="ISessionModel" /> instance representing the previous view of the user model.
        /// </param>
        /// <param name="sessionDelta">
        ///     A <see cref="ISessionDelta" /> instance representing the changes that have occurred to the user model.
        /// </param>
        /// <param name="notificationPreferencesPolicy">
        ///     A <see cref="INotificationPreferencesPolicy"/> instance.
        /// </param>
        protected BaseResponseGenerator(
            ISessionModel sessionModel,
            ISessionDelta sessionDelta,
            INotificationPreferencesPolicy notificationPreferencesPolicy)
        {
            // All three dependencies must be non-null; derived generators rely on these properties
            // being set.
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(sessionDelta, "sessionDelta");
            AssertionHelper.NotNull(notificationPreferencesPolicy, "notificationPreferencesPolicy");

            this.SessionModel = sessionModel;
            this.SessionDelta = sessionDelta;
            this.NotificationPreferencesPolicy = notificationPreferencesPolicy;
        }

        /// <summary>
        /// Shared with derived generators so they can apply notification rules while building
        /// responses.
        /// </summary>
        protected INotificationPreferencesPolicy NotificationPreferencesPolicy
        {
            get;
        }

        /// <summary>
        /// Retrieves the <see cref="ISessionModel" /> instance representing the previous view of the user model.
        /// </summary>
        protected ISessionModel SessionModel
        {
            get;
        }

        /// <summary>
        /// Retrieves the <see cref="ISessionDelta" /> instance representing the changes that have occurred to the user model.
        /// </summary>
        protected ISessionDelta SessionDelta
        {
            get;
        }

        /// <summary>
        /// Converts a <see cref="Compatibility.Model.ChatType"/> value to a <see cref="Protocol.Model.Conversation.ChatType"/>.
        /// </summary>
        /// <param name="chatType">A <see cref="Compatibility.Model.ChatType"/> to convert to a <see cref="Protocol.Model.Conversation.ChatType"/>.</param>
        /// <returns>A <see cref="Protocol.Model.Conversation.ChatType"/> representing <paramref name="chatType"/>.</returns>
        protected static ChatType ConvertChatType(Compatibility.Model.ChatType chatType)
        {
            // Maps the three known compatibility chat kinds one to one. Any other value, including
            // an undefined enum value, becomes Private instead of throwing, so a new compatibility
            // kind would quietly be reported as a private chat.
            return chatType switch
            {
                Compatibility.Model.ChatType.Group => ChatType.Group,
                Compatibility.Model.ChatType.Multiparty => ChatType.Multiparty,
                Compatibility.Model.ChatType.Private => ChatType.Private,
                _ => ChatType.Private,
            };
        }

        /// <summary>
        /// Gets the sum of the unread counts of every conversation of the session.
        /// </summary>
        protected int GetGlobalUnreadCount()
        {
            var unreadCounts = SessionModel.ConversationUnreadCounts;
            return unreadCounts.ModelIds.Sum(id => unreadCounts.GetModel(id).UnreadCount);
        }
    }
}
