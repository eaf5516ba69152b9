/*
 * Groups the load/save strategies for invitations, groups, contacts, filters and custom
 * preferences with a dock merging strategy, so callers receive them as one object. The constructor
 * stores each argument in a read-only property that never changes afterwards. No argument is
 * checked, so a null passed in is returned as null.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using CaldaVex.Core.Ucma.Preferences.Contacts;
	using CaldaVex.Core.Ucma.Preferences.Filters;
	using CaldaVex.Core.Ucma.Preferences.Groups;
	using CaldaVex.Core.Ucma.Preferences.Invitations;

	internal sealed class PreferencesStrategyBundle : IPreferencesStrategyBundle
	{
		public PreferencesStrategyBundle(
			IInvitationPreferencesLoadSaveStrategy invitationPreferencesStrategy,
			IGroupPreferencesLoadSaveStrategy groupPreferencesStrategy,
			IContactPreferencesLoadSaveStrategy contactPreferencesStrategy,
			IDockMergingStrategy preferencesMergingStrategy,
			IFilterPreferencesLoadSaveStrategy filterPreferencesStrategy,
			ICustomPreferencesLoadSaveStrategy customPreferencesStrategy)
		{
			// Assignment order differs from parameter order, but each property is matched by name,
			// so reordering these lines has no effect.
			CustomPreferencesStrategy = customPreferencesStrategy;
			FilterPreferencesStrategy = filterPreferencesStrategy;
			PreferencesMergingStrategy = preferencesMergingStrategy;
			ContactPreferencesStrategy = contactPreferencesStrategy;
			GroupPreferencesStrategy = groupPreferencesStrategy;
			InvitationPreferencesStrategy = invitationPreferencesStrategy;
		}

		public IGroupPreferencesLoadSaveStrategy GroupPreferencesStrategy { get; }

		public IInvitationPreferencesLoadSaveStrategy InvitationPreferencesStrategy { get; }

		public IContactPreferencesLoadSaveStrategy ContactPreferencesStrategy { get; }

		public IDockMergingStrategy PreferencesMergingStrategy { get; }

		public IFilterPreferencesLoadSaveStrategy FilterPreferencesStrategy { get; }

		public ICustomPreferencesLoadSaveStrategy CustomPreferencesStrategy { get; }
	}
}
