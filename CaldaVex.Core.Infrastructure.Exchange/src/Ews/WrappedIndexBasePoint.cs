namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The base point of an indexed page view.
    /// </summary>
    internal enum WrappedIndexBasePoint
    {
        /// <summary>
        /// Beginning.
        /// </summary>
        Beginning,

        /// <summary>
        /// End.
        /// </summary>
        End
    }
}
