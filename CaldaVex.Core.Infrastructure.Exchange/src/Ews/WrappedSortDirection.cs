namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The direction of a sort order.
    /// </summary>
    internal enum WrappedSortDirection
    {
        /// <summary>
        /// Ascending.
        /// </summary>
        Ascending,

        /// <summary>
        /// Descending.
        /// </summary>
        Descending
    }
}
