/*
 * Key strings for web client data, one per version number used in the repository DSO namespaces:
 * twelve preference keys and one notification key.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    /// <summary>
    /// Each const value is inlined where it is used, so an edit takes effect only once the using
    /// code is rebuilt.
    /// </summary>
    internal static class WebPreferencesConstants
    {
        public const string WebClientPreferencesV165Key          = "mlweb.preferences.v165";
        public const string WebClientPreferencesV167Key          = "mlweb.preferences.v167";
        public const string WebClientPreferencesV173Key          = "mlweb.preferences.v173";
        public const string WebClientPreferencesV175Key          = "mlweb.preferences.v175";
        public const string WebClientPreferencesV176Key          = "mlweb.preferences.v176";
        public const string WebClientPreferencesV178Key          = "mlweb.preferences.v178";
        /// <summary>
        /// The only notifications key, under v171, which is the one version with no preferences
        /// key; its middle segment differs from the preference keys.
        /// </summary>
        public const string WebNotificationPreferencesV171Key    = "mlweb.notifications.v171";
        public const string WebClientPreferencesV184Key          = "mlweb.preferences.v184";
        public const string WebClientPreferencesV186Key          = "mlweb.preferences.v186";
        public const string WebClientPreferencesV187Key          = "mlweb.preferences.v187";
        public const string WebClientPreferencesV191Key          = "mlweb.preferences.v191";
        public const string WebClientPreferencesV192Key          = "mlweb.preferences.v192";
        /// <summary>
        /// The highest-numbered preference key, matching the V193 repository DSO namespace.
        /// </summary>
        public const string WebClientPreferencesV193Key          = "mlweb.preferences.v193";
    }
}
