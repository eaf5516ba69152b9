using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V2
{
	/// <summary>
	/// Provides a V2.X version of a set of mobile dock preferences.
	/// </summary>
	/// <remarks>
	/// To ensure 2.X version preferences can be correctly read, the properties and constructor must not be changed.
	/// </remarks>
	internal sealed class V2PreferencesPackage
	{
		/// <summary>
		/// Initializes a new <see cref="V2PreferencesPackage" /> with the specified parameters.
		/// </summary>
		/// <param name="contactsPreferences">The contact preferences.</param>
		/// <param name="groupsPreferences">The group preferences.</param>
		/// <param name="desktopGroups">The desktop groups.</param>
		public V2PreferencesPackage(IEnumerable<V2ChatPreference> contactsPreferences, IEnumerable<V2ChatPreference> groupsPreferences, IEnumerable<V2DesktopGroup> desktopGroups)
		{
			// The sequences are kept as passed, not copied; the reader passes empty sequences
			// instead of null when the stored lists are absent.
			this.ContactsPreferences = contactsPreferences;
			this.GroupsPreferences = groupsPreferences;
			this.DesktopGroups = desktopGroups;
		}

		/// <summary>
		/// Gets the contacts preferences.
		/// </summary>
		public IEnumerable<V2ChatPreference> ContactsPreferences { get; }

		/// <summary>
		/// Gets the groups preferences.
		/// </summary>
		public IEnumerable<V2ChatPreference> GroupsPreferences { get; }
		
		/// <summary>
		/// Gets the desktop groups.
		/// </summary>
		public IEnumerable<V2DesktopGroup> DesktopGroups { get; }
	}
}
