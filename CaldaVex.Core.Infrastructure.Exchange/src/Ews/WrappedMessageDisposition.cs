namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// What to do with a created message.
    /// </summary>
    internal enum WrappedMessageDisposition
    {
        /// <summary>
        /// SaveOnly.
        /// </summary>
        SaveOnly,

        /// <summary>
        /// SendOnly.
        /// </summary>
        SendOnly,

        /// <summary>
        /// SendAndSave.
        /// </summary>
        SendAndSave
    }
}
