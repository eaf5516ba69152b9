using System;
using System.Security.Claims;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// The claims and lifetime of a validated security token.
    /// </summary>
    public sealed class TokenValidationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TokenValidationResult"/> class.
        /// </summary>
        /// <param name="claimsIdentity">The claims the token carries.</param>
        /// <param name="validFrom">The time from which the token is valid.</param>
        /// <param name="validUntil">The time until which the token is valid.</param>
        public TokenValidationResult(ClaimsIdentity claimsIdentity, DateTimeOffset validFrom, DateTimeOffset validUntil)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            ClaimsIdentity = claimsIdentity;
            ValidFrom = validFrom;
            ValidUntil = validUntil;
        }

        /// <summary>
        /// Gets the claims the token carries.
        /// </summary>
        public ClaimsIdentity ClaimsIdentity { get; }

        /// <summary>
        /// Gets the time from which the token is valid.
        /// </summary>
        public DateTimeOffset ValidFrom { get; }

        /// <summary>
        /// Gets the time until which the token is valid.
        /// </summary>
        public DateTimeOffset ValidUntil { get; }

        public override string ToString()
        {
            return string.Format("[Token Validation Result: Claims Identity='{0}', Valid From='{1:o}', Valid Until='{2:o}']", ClaimsIdentity.ToFriendlyString(), ValidFrom, ValidUntil);
        }
    }
}
