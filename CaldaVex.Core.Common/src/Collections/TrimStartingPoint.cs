namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// Where a <see cref="LimitedList{T}"/> removes items when it holds more than its limit.
    /// </summary>
    public enum TrimStartingPoint
    {
        /// <summary>
        /// Items are removed from the start of the list.
        /// </summary>
        Start,

        /// <summary>
        /// The smallest items, by the list's comparer, are removed.
        /// </summary>
        MinimumValue,

        /// <summary>
        /// Items are removed from the end of the list.
        /// </summary>
        End
    }
}
