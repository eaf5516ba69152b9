namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// How a contains expression compares.
    /// </summary>
    internal enum WrappedContainmentComparison
    {
        /// <summary>
        /// IgnoreCase.
        /// </summary>
        IgnoreCase
    }
}
