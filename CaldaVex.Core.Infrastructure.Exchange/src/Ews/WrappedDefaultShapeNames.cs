namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The base shapes of a response.
    /// </summary>
    internal enum WrappedDefaultShapeNames
    {
        /// <summary>
        /// IdOnly.
        /// </summary>
        IdOnly,

        /// <summary>
        /// Default.
        /// </summary>
        Default,

        /// <summary>
        /// AllProperties.
        /// </summary>
        AllProperties
    }
}
