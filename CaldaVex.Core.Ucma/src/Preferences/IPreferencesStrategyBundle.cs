/*
 * Groups one load/save strategy for each preference kind: groups, invitations, contacts, dock
 * merging, filters and custom preferences.
 */
using CaldaVex.Core.Ucma.Preferences.Contacts;
using CaldaVex.Core.Ucma.Preferences.Filters;
using CaldaVex.Core.Ucma.Preferences.Groups;
using CaldaVex.Core.Ucma.Preferences.Invitations;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPreferencesStrategyBundle
    {
        /// <summary>
        /// The strategy types are written with their namespace prefix, so each name points to the
        /// intended namespace even with all four namespaces imported.
        /// </summary>
        Groups.IGroupPreferencesLoadSaveStrategy GroupPreferencesStrategy { get; }

        Invitations.IInvitationPreferencesLoadSaveStrategy InvitationPreferencesStrategy { get; }

        Contacts.IContactPreferencesLoadSaveStrategy ContactPreferencesStrategy { get; }

        IDockMergingStrategy PreferencesMergingStrategy { get; }

        Filters.IFilterPreferencesLoadSaveStrategy FilterPreferencesStrategy { get; }

        ICustomPreferencesLoadSaveStrategy CustomPreferencesStrategy { get; }
    }
}
