/*
 * Bundles contact preferences, group preferences and desktop groups into one immutable package.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
    internal sealed class V162PreferencesPackage
    {
        public V162PreferencesPackage(
            IEnumerable<V162ContactPreference> contactsPreferences,
            IEnumerable<V162GroupPreference> groupsPreferences,
            IEnumerable<V162DesktopGroup> desktopGroups)
        {
            AssertionHelper.NotNull(contactsPreferences, nameof(contactsPreferences));
            AssertionHelper.NotNull(groupsPreferences, nameof(groupsPreferences));
            AssertionHelper.NotNull(desktopGroups, nameof(desktopGroups));

            // Each sequence is stored as passed, without being enumerated or copied, so any
            // deferred query behind it runs only when a caller enumerates the property; empty
            // sequences are accepted.
            this.ContactsPreferences = contactsPreferences;
            this.GroupsPreferences = groupsPreferences;
            this.DesktopGroups = desktopGroups;
        }

        public IEnumerable<V162ContactPreference> ContactsPreferences { get; }

        public IEnumerable<V162GroupPreference> GroupsPreferences { get; }

        public IEnumerable<V162DesktopGroup> DesktopGroups { get; }
    }
}
