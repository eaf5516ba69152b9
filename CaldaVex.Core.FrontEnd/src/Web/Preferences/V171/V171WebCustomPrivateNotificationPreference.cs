using System.Runtime.Serialization;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171
{
    /// <summary>
    /// A versioned representation of a custom notification preference for a private chat.
    /// </summary>
    [DataContract]
    public sealed class V171WebCustomPrivateNotificationPreference : IV171WebCustomNotificationPreference
    {
        /// <summary>
        /// Creates a new instance of the <see cref="V171WebCustomPrivateNotificationPreference"/> class.
        /// </summary>
        public V171WebCustomPrivateNotificationPreference(string chatId, bool isEnabled, V171WebCustomPrivateNotificationOptions toastNotificationOptions, V171WebCustomPrivateNotificationOptions soundNotificationOptions)
        {
            // Arguments are stored as given. chatId is not checked for null or empty here, unlike
            // the converters' own checks.
            IsEnabled = isEnabled;
            ChatId = chatId;
            ToastNotificationOptions = toastNotificationOptions;
            SoundNotificationOptions = soundNotificationOptions;
        }

        /// <inheritdoc />
        public bool IsEnabled { get; }

        /// <inheritdoc />
        public string ChatId { get; }

        /// <inheritdoc />
        public V171WebCustomPrivateNotificationOptions ToastNotificationOptions { get; }      
        
        /// <inheritdoc />
        public V171WebCustomPrivateNotificationOptions SoundNotificationOptions { get; }
    }
}
