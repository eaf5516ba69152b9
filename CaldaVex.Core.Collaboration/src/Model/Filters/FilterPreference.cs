/*
 * Names a saved filter by identifier and display name and pairs it with the settings that define
 * what it matches.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public sealed class FilterPreference : IFilterPreference
    {
        /// <summary>
        /// Each argument passes through AssertionHelper.NotNull before it is stored, and the
        /// get-only properties never change afterwards.
        /// </summary>
        public FilterPreference(string id, string displayName, IFilterSettings filterSettings) 
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(displayName, "displayName");
            AssertionHelper.NotNull(filterSettings, "filterSettings");

            Id = id;
            DisplayName = displayName;
            FilterSettings = filterSettings;
        }

        public string Id { get; }
        
        public string DisplayName { get; }
        
        public IFilterSettings FilterSettings { get; }
    }
}
