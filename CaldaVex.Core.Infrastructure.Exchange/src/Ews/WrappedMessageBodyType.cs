namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The type of a message body.
    /// </summary>
    internal enum WrappedMessageBodyType
    {
        /// <summary>
        /// Html.
        /// </summary>
        Html,

        /// <summary>
        /// Plain.
        /// </summary>
        Plain
    }
}
