/*
 * Bundles the V171 web notification settings, custom per-chat preferences plus global toast and
 * sound options, into one immutable value that the writer converts into a stored Dso.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171 {
    public sealed class V171WebNotificationPreferencesPackage {
        public V171WebNotificationPreferencesPackage(IEnumerable<IV171WebCustomNotificationPreference> customNotificationPreferences,
                V171WebGlobalNotificationOptions globalToastNotificationOptions,
                V171WebGlobalNotificationOptions globalSoundNotificationOptions) {
            this.CustomNotificationPreferences = customNotificationPreferences;
            this.GlobalToastNotificationOptions = globalToastNotificationOptions;
            this.GlobalSoundNotificationOptions = globalSoundNotificationOptions;
        }

        /// <summary>
        /// The sequence reference is kept as passed, not copied, so a lazy or mutable source is
        /// only read later, whenever it is enumerated.
        /// </summary>
        public IEnumerable<IV171WebCustomNotificationPreference> CustomNotificationPreferences { get; }

        public V171WebGlobalNotificationOptions GlobalToastNotificationOptions { get; }

        public V171WebGlobalNotificationOptions GlobalSoundNotificationOptions { get; }
    }
}
