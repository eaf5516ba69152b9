using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using CaldaVex.Core.Ucma.Preferences.Filters;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// Filters kept in the generated and user filters preferences labels.
    /// </summary>
    public class FilterPreferencesTests
    {
        private static IFilterPreference Filter(string id, params string[] senders) =>
            new FilterPreference(id, "From my team", new FilterSettings(
                new IMatchCriteria[] { new ContactMatchCriteria(false, senders, MatchMode.Blacklist) },
                Enumerable.Empty<IMetadata>()));

        [Fact]
        public async Task UpdatingAFilterReplacesItsSendersBesideAnItemWithoutUri()
        {
            var converter = new FilterPreferenceConverter(new FilterIdHelper(), new TimestampProvider());
            var userFilters = new UserFiltersPreferencesLabel();
            userFilters.Items.Add(new UserFilterPreferenceItem());
            var item = converter.ConvertToFilterPreferenceItem(Filter("ma-filter://User/1", "sip:ann@example.test", "sip:bob@example.test"));
            userFilters.Items.Add(item);
            var provider = new PreferencesLabelFilterPreferencesProvider(
                new LabelStore<IItemisedPreferencesLabel<IFilterPreferenceItem>>(new GeneratedFiltersPreferencesLabel()),
                new LabelStore<IItemisedPreferencesLabel<IFilterPreferenceItem>>(userFilters),
                converter);

            await provider.UpdateFiltersAsync(new[] { Filter("ma-filter://User/1", "sip:carol@example.test") });

            Assert.Equal(new[] { "sip:carol@example.test" }, item.SpecifiedUsers.Uris.Select(user => user.Uri.AbsoluteUri));
        }
    }
}
