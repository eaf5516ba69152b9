namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// The reasons a security token can be refused with.
    /// </summary>
    public enum TokenValidationFailureReason
    {
        Expired,
        InvalidAudience,
        InvalidIssuer,
        InvalidLifetime,
        InvalidSignature,
        NoExpirationTooFarInTheFuture,
        NoSignature,
        NotYetValid,
        UnknownSigningAuthority,

        /// <summary>Any other reason the token is refused for.</summary>
        Other
    }
}
