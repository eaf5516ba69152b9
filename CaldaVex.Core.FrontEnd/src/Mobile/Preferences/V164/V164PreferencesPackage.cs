/*
 * Immutable V164 preferences package holding a sequence of contact preferences and a sequence of
 * group preferences. The constructor rejects null sequences but stores them without copying or
 * enumerating them. Any lazy query passed in therefore runs again each time a caller enumerates
 * the property.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    internal sealed class V164PreferencesPackage
    {
        public V164PreferencesPackage(IEnumerable<V164ContactPreference> contactsPreferences,
                                          IEnumerable<V164GroupPreference> groupsPreferences)
        {
            AssertionHelper.NotNull(contactsPreferences, nameof(contactsPreferences));
            AssertionHelper.NotNull(groupsPreferences, nameof(groupsPreferences));

            ContactsPreferences = contactsPreferences;
            GroupsPreferences = groupsPreferences;
        }

        public IEnumerable<V164ContactPreference> ContactsPreferences { get; }

        public IEnumerable<V164GroupPreference> GroupsPreferences { get; }

    }
}
