namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines possible reasons for events store operation failure.
    /// </summary>
    public enum EventsStoreOperationFailureReason
    {
        /// <summary>
        /// Command or event serialization has failed.
        /// </summary>
        Serialization,

        /// <summary>
        /// Command or event data is invalid.
        /// </summary>
        InvalidData,

        /// <summary>
        /// Infrastructure error.
        /// </summary>
        Infrastructure,

        /// <summary>
        /// Critical infrastructure error.
        /// </summary>
        InfrastructureCritical,

        /// <summary>
        /// Concurrency error.
        /// </summary>
        Concurrency,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown
    }
}
