namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The MAPI property types of extended properties.
    /// </summary>
    internal enum WrappedPropertyType
    {
        /// <summary>
        /// String.
        /// </summary>
        String,

        /// <summary>
        /// Integer.
        /// </summary>
        Integer,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// Binary.
        /// </summary>
        Binary
    }
}
