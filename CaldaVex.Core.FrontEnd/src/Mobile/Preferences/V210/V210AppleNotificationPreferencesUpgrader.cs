/*
 * Upgrades a v2.5 Apple notification preferences package to the v2.10 shape without any I/O, so
 * the result comes back as an already completed task. The global mode and each chat's custom mode
 * are mapped by name, and chat ids carry over unchanged. The v2.10-only modes Mentions,
 * LiveStreamAndMentions and AlertsAndMentions are never produced here.
 */
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V25;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V210
{
    internal sealed class V210AppleNotificationPreferencesUpgrader : IUpgrader<Mobile.Preferences.V25.V25AppleNotificationPreferencesPackage, V210AppleNotificationPreferencesPackage>
    {
        public Task<V210AppleNotificationPreferencesPackage> UpgradeAsync(Mobile.Preferences.V25.V25AppleNotificationPreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, nameof(previous));

            // Chat preferences are converted lazily through Select. ConvertChatPreference and its
            // null assertion run only when the new package's ChatPreferences is enumerated, and
            // they run again on every enumeration.
            return Task.FromResult(new V210AppleNotificationPreferencesPackage(ConvertGlobalMode(previous.GlobalNotificationMode), previous.ChatPreferences.Select(ConvertChatPreference)));
        }

        private static V210AppleGlobalNotificationMode ConvertGlobalMode(V25AppleGlobalNotificationMode mode)
        {
            switch (mode)
            {
                case V25AppleGlobalNotificationMode.Custom:
                    return V210AppleGlobalNotificationMode.Custom;
                case V25AppleGlobalNotificationMode.Group:
                    return V210AppleGlobalNotificationMode.Group;
                case V25AppleGlobalNotificationMode.LiveStream:
                    return V210AppleGlobalNotificationMode.LiveStream;
                default:
                    // Any v2.5 global mode other than the three listed becomes LiveStream.
                    return V210AppleGlobalNotificationMode.LiveStream;
            }
        }

        private static V210AppleChatSpecificNotificationPreference ConvertChatPreference(V25AppleChatSpecificNotificationPreference chatPreference)
        {
            AssertionHelper.NotNull(chatPreference, nameof(chatPreference));

            return new V210AppleChatSpecificNotificationPreference(chatPreference.Id, ConvertCustomMode(chatPreference.CustomNotificationMode));
        }

        private static V210AppleCustomNotificationMode ConvertCustomMode(V25AppleCustomNotificationMode mode)
        {
            switch (mode)
            {
                case V25AppleCustomNotificationMode.None:
                    return V210AppleCustomNotificationMode.None;
                case V25AppleCustomNotificationMode.Alert:
                    return V210AppleCustomNotificationMode.Alert;
                case V25AppleCustomNotificationMode.All:
                    return V210AppleCustomNotificationMode.All;
                default:
                    // Unrecognised v2.5 custom modes become Alert here, whereas the v2.10 reader
                    // turns unknown values into None.
                    return V210AppleCustomNotificationMode.Alert;
            }
        }
    }
}
