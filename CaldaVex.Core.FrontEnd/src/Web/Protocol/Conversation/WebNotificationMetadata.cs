/*
 * Immutable metadata attached to a conversation notification for web clients. It records whether
 * the notification should show a toast and whether it should play a sound, and both flags are
 * fixed at construction.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Conversation
{
    using UserServices.Protocol.Model.Conversation;

    public sealed class WebNotificationMetadata : AbstractMetadata
    {
        public WebNotificationMetadata(bool isToastNotification, bool isSoundNotification)
        {
            IsToastNotification = isToastNotification;
            IsSoundNotification = isSoundNotification;
        }

        public bool IsToastNotification { get; }
        
        public bool IsSoundNotification { get; }

        public override string ToString()
        {
            // Booleans format as True or False in this log text.
            return string.Format("[Web Notification Metadata: Is Toast Notification='{0}' Is Sound Notification='{1}']", IsToastNotification, IsSoundNotification);
        }
    }
}
