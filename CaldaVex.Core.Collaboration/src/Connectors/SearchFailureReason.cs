namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible reasons for a search failure.
    /// </summary>
    public enum SearchFailureReason
    {
        /// <summary>
        ///     A communication error occurred.
        /// </summary>
        CommunicationError,

        /// <summary>
        ///     The request could not be processed.
        /// </summary>
        RequestProcessingError,

        /// <summary>
        ///     The search parameters are invalid.
        /// </summary>
        InvalidSearchParameters,

        /// <summary>
        ///     The service is busy.
        /// </summary>
        ServiceBusy,

        /// <summary>
        ///     The results set is invalid.
        /// </summary>
        InvalidResultsSet,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown
    }
}
