/*
 * Maps the in-process notification option enums onto their same-named protocol enums, one flag at
 * a time. Each converter starts from the protocol None and ORs in the protocol flag for each model
 * flag that HasFlag finds set. The result therefore does not rely on the two enums sharing numeric
 * values, and a model flag without a listed counterpart is dropped. For example, private options
 * AllMessages|Alerts convert to protocol Alerts|AllMessages.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences {
    internal sealed class WebNotificationPreferencesDeltaUtilities {

        /// <summary>
        /// The five global flags are tested independently, so any combination carries over. A mode
        /// with none of them set yields protocol None.
        /// </summary>
        public static Web.Protocol.Preferences.WebGlobalNotificationOptions ConvertGlobalNotificationOptions(Web.Preferences.WebGlobalNotificationOptions mode) {
            var result = Web.Protocol.Preferences.WebGlobalNotificationOptions.None;
            if (mode.HasFlag(Web.Preferences.WebGlobalNotificationOptions.AllMessages)) {
                result |= Web.Protocol.Preferences.WebGlobalNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(Web.Preferences.WebGlobalNotificationOptions.LiveStream)) {
                result |= Web.Protocol.Preferences.WebGlobalNotificationOptions.LiveStream;
            }

            if (mode.HasFlag(Web.Preferences.WebGlobalNotificationOptions.Mentions)) {
                result |= Web.Protocol.Preferences.WebGlobalNotificationOptions.Mentions;
            }

            if (mode.HasFlag(Web.Preferences.WebGlobalNotificationOptions.Alerts)) {
                result |= Web.Protocol.Preferences.WebGlobalNotificationOptions.Alerts;
            }

            if (mode.HasFlag(Web.Preferences.WebGlobalNotificationOptions.Ims)) {
                result |= Web.Protocol.Preferences.WebGlobalNotificationOptions.Ims;
            }

            return result;
        }

        /// <summary>
        /// Only alerts and all messages are mapped; the private options have no mentions flag.
        /// </summary>
        public static Web.Protocol.Preferences.WebCustomPrivateNotificationOptions ConvertCustomPrivateNotificationOptions(Web.Preferences.WebCustomPrivateNotificationOptions mode) {
            var result = Web.Protocol.Preferences.WebCustomPrivateNotificationOptions.None;
            if (mode.HasFlag(Web.Preferences.WebCustomPrivateNotificationOptions.Alerts)) {
                result |= Web.Protocol.Preferences.WebCustomPrivateNotificationOptions.Alerts;
            }

            if (mode.HasFlag(Web.Preferences.WebCustomPrivateNotificationOptions.AllMessages)) {
                result |= Web.Protocol.Preferences.WebCustomPrivateNotificationOptions.AllMessages;
            }

            return result;
        }

        /// <summary>
        /// Alongside alerts and all messages, the group converter carries mentions, which the
        /// private converter has no counterpart for.
        /// </summary>
        public static Web.Protocol.Preferences.WebCustomGroupNotificationOptions ConvertCustomGroupNotificationOptions(Web.Preferences.WebCustomGroupNotificationOptions mode) {
            var result = Web.Protocol.Preferences.WebCustomGroupNotificationOptions.None;
            if (mode.HasFlag(Web.Preferences.WebCustomGroupNotificationOptions.AllMessages)) {
                result |= Web.Protocol.Preferences.WebCustomGroupNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(Web.Preferences.WebCustomGroupNotificationOptions.Mentions)) {
                result |= Web.Protocol.Preferences.WebCustomGroupNotificationOptions.Mentions;
            }

            if (mode.HasFlag(Web.Preferences.WebCustomGroupNotificationOptions.Alerts)) {
                result |= Web.Protocol.Preferences.WebCustomGroupNotificationOptions.Alerts;
            }

            return result;
        }
    }
}
