/*
 * Itemised label of filter items that can create a new filter URI and check whether a given URI is
 * a valid filter URI.
 */
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
    internal interface IUserFiltersPreferencesLabel : IItemisedPreferencesLabel<IFilterPreferenceItem>
    {
        string GenerateNewFilterUri();
        bool IsValidFilterUri(string uri);
    }
}
