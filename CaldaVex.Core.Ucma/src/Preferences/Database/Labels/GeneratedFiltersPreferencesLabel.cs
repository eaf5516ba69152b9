using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class GeneratedFiltersPreferencesLabel : AbstractFiltersPreferencesLabel
	{
		public const string GeneratedFiltersLabel = "kedzie.GeneratedFilters";

		private const string ChannelDomain = "P.Domain.Channel.";

		private const string FilterUriTemplate = "ma-filter://Generated/{0}";

		private const string GeneratedFilterName = "GeneratedFilter";

		public GeneratedFiltersPreferencesLabel() : base(ChannelDomain, GeneratedFilterName, FilterUriTemplate, new GeneratedFilterPreferenceItemFactory())
		{ }
	}
}
