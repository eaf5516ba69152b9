/*
 * Pairs a filter's id and display name with its match criteria and metadata.
 */
namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public interface IFilterPreference
    {
        string Id { get; }

        string DisplayName { get; }

        IFilterSettings FilterSettings { get; }
    }
}
