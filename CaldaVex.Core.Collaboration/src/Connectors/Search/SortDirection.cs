namespace CaldaVex.Core.Collaboration.Connectors.Search
{
    /// <summary>
    /// Defines sort direction.
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Ascending order.
        /// </summary>
        Asc,

        /// <summary>
        /// Descending order.
        /// </summary>
        Desc
    }
}
