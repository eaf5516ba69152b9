namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines possible reasons for aggregate operation failure.
    /// </summary>
    public enum AggregateOperationFailureReason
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
        /// Concurrency error.
        /// </summary>
        Concurrency,

        /// <summary>
        /// Database is in corrupted state.
        /// </summary>
        CorruptedDatabase,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown
    }
}
