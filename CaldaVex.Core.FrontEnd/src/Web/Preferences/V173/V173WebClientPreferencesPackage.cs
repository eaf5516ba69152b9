/*
 * Immutable value object carrying the four v17.3 web client preferences: message layout,
 * marking-as-read mode, whether titlebar notifications are on and whether offline contacts are
 * hidden. The constructor fixes the values and they are exposed through get-only properties, so
 * changing a preference means building a new instance. The v17.3 reader fills it from decoded
 * repository data, and the upgrader builds it from a v16.7 package.
 */
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V173;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V173
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Preferences package has public members to facilitate easy extensibility, even if they are not used directly in the implementation itself.")]
    public sealed class V173WebClientPreferencesPackage
    {
        /// <summary>
        /// Stores its arguments without checks; the callers in this document pass only enum values
        /// that have already gone through a mapping switch.
        /// </summary>
        public V173WebClientPreferencesPackage(V173MessageLayoutType messageLayoutType,
            V173MarkingAsReadModeType markingAsReadModeType,
            bool titlebarNotificationsEnabled,
            bool hideOfflineContacts)
        {
            MessageLayoutType = messageLayoutType;
            MarkingAsReadModeType = markingAsReadModeType;
            TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            HideOfflineContacts = hideOfflineContacts;
        }

        public V173MessageLayoutType MessageLayoutType
        {
            get;
        }

        public V173MarkingAsReadModeType MarkingAsReadModeType
        {
            get;
        }

        public bool TitlebarNotificationsEnabled
        {
            get;
        }

        public bool HideOfflineContacts
        {
            get;
        }
    }
}
