/*
 * Upgrades an Apple v2.10 notification preferences package to the generic v3.1 shape. UpgradeAsync
 * maps the global mode through one switch and each chat entry through another, keeping the chat id
 * as is. The chat list is mapped with a deferred Select, so per-entry null checks and conversion
 * run only when the new package's ChatPreferences is enumerated.
 */
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V210;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    /// <summary>
    /// Converts preferences from V210_Apple to Generic V31.
    /// </summary>
    internal sealed class V31AppleNotificationPreferencesUpgrader : IUpgrader<V210AppleNotificationPreferencesPackage, V31GenericNotificationPreferencesPackage>
    {
        /// <inheritdoc />
        public Task<V31GenericNotificationPreferencesPackage> UpgradeAsync(V210AppleNotificationPreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, "previous");
            // No work is awaited, so the result is wrapped in an already completed task.
            return Task.FromResult(new V31GenericNotificationPreferencesPackage(ConvertGlobalMode(previous.GlobalNotificationMode), previous.ChatPreferences.Select(ConvertChatPreference)));
        }

        private static V31GenericGlobalNotificationMode ConvertGlobalMode(V210AppleGlobalNotificationMode mode)
        {
            switch (mode)
            {
                case V210AppleGlobalNotificationMode.Custom:
                    return V31GenericGlobalNotificationMode.Custom;
                // Group is the one global value that changes name: it becomes All in v3.1. The
                // other four values keep their names.
                case V210AppleGlobalNotificationMode.Group:
                    return V31GenericGlobalNotificationMode.All;
                case V210AppleGlobalNotificationMode.LiveStream:
                    return V31GenericGlobalNotificationMode.LiveStream;
                case V210AppleGlobalNotificationMode.Mentions:
                    return V31GenericGlobalNotificationMode.Mentions;
                case V210AppleGlobalNotificationMode.LiveStreamAndMentions:
                    return V31GenericGlobalNotificationMode.LiveStreamAndMentions;
                // An unknown v2.10 global mode becomes LiveStream, the same fallback the v3.1
                // converter and reader use.
                default:
                    // Default to Livestream if an unknown mode is encountered.
                    return V31GenericGlobalNotificationMode.LiveStream;
            }
        }

        /// <summary>
        /// Runs once per chat entry during enumeration. Chat ids pass through unchanged.
        /// </summary>
        private static V31GenericChatSpecificNotificationPreference ConvertChatPreference(V210AppleChatSpecificNotificationPreference chatPreference)
        {
            AssertionHelper.NotNull(chatPreference, "chatPreference");
            return new V31GenericChatSpecificNotificationPreference(chatPreference.Id, ConvertCustomMode(chatPreference.CustomNotificationMode));
        }

        private static V31GenericCustomNotificationMode ConvertCustomMode(V210AppleCustomNotificationMode mode)
        {
            switch (mode)
            {
                case V210AppleCustomNotificationMode.None:
                    return V31GenericCustomNotificationMode.None;
                case V210AppleCustomNotificationMode.Alert:
                    return V31GenericCustomNotificationMode.Alert;
                case V210AppleCustomNotificationMode.All:
                    return V31GenericCustomNotificationMode.All;
                case V210AppleCustomNotificationMode.AlertsAndMentions:
                    return V31GenericCustomNotificationMode.AlertsAndMentions;
                case V210AppleCustomNotificationMode.Mentions:
                    return V31GenericCustomNotificationMode.Mentions;
                // Unknown per-chat modes fall back to Alert here, whereas the v3.1 converter and
                // reader both fall back to None.
                default:
                    // Default to Alert if an unknown mode is encountered.
                    return V31GenericCustomNotificationMode.Alert;
            }
        }
    }
}
