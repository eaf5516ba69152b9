namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible reasons for a preferences operation failure.
    /// </summary>
    public enum PreferencesOperationFailureReason
    {
        /// <summary>
        ///     The local repository failed.
        /// </summary>
        LocalRepositoryFailure,

        /// <summary>
        ///     The request failed.
        /// </summary>
        RequestFailure,

        /// <summary>
        ///     A conflict occurred.
        /// </summary>
        Conflict,

        /// <summary>
        ///     The connection failed.
        /// </summary>
        ConnectionFailure,

        /// <summary>
        ///     The arguments are invalid.
        /// </summary>
        InvalidArguments,

        /// <summary>
        ///     The data is invalid.
        /// </summary>
        InvalidData,

        /// <summary>
        ///     A conflict may have occurred.
        /// </summary>
        MaybeConflict,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown
    }
}
