/*
 * Holds the contact and group preferences cached on a mobile device; the constructor rejects null
 * sequences and stores the given enumerables as they are, without copying them.
 */
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// The contact and group preferences cached on mobile devices.
	/// </summary>
	internal class MobilePreferencesPackage
	{
		/// <summary>
		/// The caller's sequence itself, so later changes to a backing collection show through
		/// here.
		/// </summary>
		public IEnumerable<MobileContactPreference> ContactsPreferences { get; }

		public IEnumerable<MobileGroupPreference> GroupsPreferences { get; }

		public MobilePreferencesPackage(IEnumerable<MobileContactPreference> contactsPreferences, IEnumerable<MobileGroupPreference> groupsPreferences)
		{
			AssertionHelper.NotNull(contactsPreferences, nameof(contactsPreferences));
			AssertionHelper.NotNull(groupsPreferences, nameof(groupsPreferences));

			ContactsPreferences = contactsPreferences;
			GroupsPreferences = groupsPreferences;
		}
	}
}
