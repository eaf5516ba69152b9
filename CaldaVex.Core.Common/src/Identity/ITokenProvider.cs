using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Issues security tokens for one issuer and audience.
    /// </summary>
    public interface ITokenProvider
    {
        /// <summary>
        /// Creates a token that carries the given claims and is valid for the provider's lifetime from now.
        /// </summary>
        /// <param name="claims">The claims.</param>
        /// <returns>The serialized token.</returns>
        /// <exception cref="TokenGenerationException">Thrown when the token cannot be created.</exception>
        string CreateToken(IEnumerable<Claim> claims);

        /// <summary>
        /// Creates a token that carries the given claims and is valid for the given time.
        /// </summary>
        /// <param name="claims">The claims.</param>
        /// <param name="validFrom">The time from which the token is valid.</param>
        /// <param name="validUntil">The time until which the token is valid.</param>
        /// <returns>The serialized token.</returns>
        /// <exception cref="TokenGenerationException">Thrown when the token cannot be created.</exception>
        string CreateToken(IEnumerable<Claim> claims, DateTimeOffset validFrom, DateTimeOffset validUntil);
    }
}
