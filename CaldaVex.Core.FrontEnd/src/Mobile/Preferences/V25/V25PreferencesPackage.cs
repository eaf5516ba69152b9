using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// DTO object for storing the v2.5 mobile preferences.
    /// </summary>
    public sealed class V25PreferencesPackage
    {
        /// <summary>
        /// The sequences are stored as passed; when they come from Select they are lazy and re-run
        /// their conversion on every enumeration.
        /// </summary>
        public V25PreferencesPackage(IEnumerable<V25ChatPreference> contactsPreferences, IEnumerable<V25ChatPreference> groupsPreferences, IEnumerable<V25DesktopGroup> desktopGroups)
        {
            ContactsPreferences = contactsPreferences;
            GroupsPreferences = groupsPreferences;
            DesktopGroups = desktopGroups;
        }

        /// <summary>
        /// Gets the contacts preferences.
        /// </summary>
        [DataMember]
        public IEnumerable<V25ChatPreference> ContactsPreferences { get; private set; }

        /// <summary>
        /// Gets the groups preferences.
        /// </summary>
        [DataMember]
        public IEnumerable<V25ChatPreference> GroupsPreferences { get; private set; }

        /// <summary>
        /// Gets the desktop groups.
        /// </summary>
        [DataMember]
        public IEnumerable<V25DesktopGroup> DesktopGroups { get; private set; }
    }
}
