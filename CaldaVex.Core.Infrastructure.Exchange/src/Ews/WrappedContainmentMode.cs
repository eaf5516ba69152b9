namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// How a contains expression matches.
    /// </summary>
    internal enum WrappedContainmentMode
    {
        /// <summary>
        /// Prefixed.
        /// </summary>
        Prefixed
    }
}
