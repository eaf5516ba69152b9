namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The class of a response message.
    /// </summary>
    internal enum WrappedResponseClassType
    {
        /// <summary>
        /// Success.
        /// </summary>
        Success,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning,

        /// <summary>
        /// Error.
        /// </summary>
        Error
    }
}
