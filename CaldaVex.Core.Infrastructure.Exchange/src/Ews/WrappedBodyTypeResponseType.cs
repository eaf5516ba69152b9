namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The body type to return in a response.
    /// </summary>
    internal enum WrappedBodyTypeResponseType
    {
        /// <summary>
        /// Html.
        /// </summary>
        Html,

        /// <summary>
        /// Text.
        /// </summary>
        Text
    }
}
