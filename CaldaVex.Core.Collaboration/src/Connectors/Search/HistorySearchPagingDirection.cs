namespace CaldaVex.Core.Collaboration.Connectors.Search
{
    /// <summary>
    /// Defines history search paging direction.
    /// </summary>
    public enum HistorySearchPagingDirection
    {
        /// <summary>
        /// Resume search from the last known results set and retrieve the next results page.
        /// </summary>
        Next,

        /// <summary>
        /// Resume search from the first known results set and retrieve the previous results page.
        /// </summary>
        Previous
    }
}
