using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class UserFiltersPreferencesLabel : AbstractFiltersPreferencesLabel
	{
		public const string UserFiltersLabel = "kedzie.UserFilters";

		private const string UserFiltersDomain = "P.Domain.Channel.";

		private const string FilterUriTemplate = "ma-filter://User/{0}";

		private const string UserFilterName = "UserFilter";

		public UserFiltersPreferencesLabel() : base(UserFiltersDomain, UserFilterName, FilterUriTemplate, new UserFilterPreferenceItemFactory())
		{ }
	}
}
