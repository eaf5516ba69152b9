/*
 * Immutable snapshot of web notification settings: global option flags for toast and sound
 * notifications, plus per-chat custom preferences. Only the custom collection is null-checked, and
 * it is stored as the caller passed it.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Web.Preferences {

    public sealed class WebNotificationPreferences {

        public WebNotificationPreferences(IEnumerable<IWebCustomNotificationPreference> customNotificationPreferences, WebGlobalNotificationOptions globalToastNotificationOptions, WebGlobalNotificationOptions globalSoundNotificationOptions) {
            AssertionHelper.NotNull(customNotificationPreferences, "customNotificationPreferences");
            CustomNotificationPreferences = customNotificationPreferences;
            GlobalToastNotificationOptions = globalToastNotificationOptions;
            GlobalSoundNotificationOptions = globalSoundNotificationOptions;
        }

        public WebGlobalNotificationOptions GlobalToastNotificationOptions { get; }

        public WebGlobalNotificationOptions GlobalSoundNotificationOptions { get; }

        public IEnumerable<IWebCustomNotificationPreference> CustomNotificationPreferences { get; }
    }
}
