namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// The reasons a claims transformation can fail with.
    /// </summary>
    public enum ClaimsTransformationFailureReason
    {
        Unknown,
        InvalidClaimValue,
        InvalidSourceValue,
        InvalidCredentials,
        InternalError,
        InvalidItem,
        RequiredClaimMissing,
        AuthenticationFailed,
        UnsupportedSourceValue,
        ClaimsSearchFailed,
        CouldNotRefreshAdToken,
        CouldNotJoinWormholeGroup,
        Other,
        NoMatchingAdIdentityForSid,
        MultipleMatchingAdIdentityForSid,
        Timeout,
        UserNotEnabled,
        UserNotFound,
        InfrastructureUnavailable,
        OperationTimedOut,
        CredentialsInvalid,
        CredentialsInvalidFormat,
        ValidCredentialsNotFound,
        TimedOut,
        ItemNotFound,
        ItemDisabled,
        ResolutionFailure,
        ResourceNotFound
    }
}
