namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Validates security tokens and reads the claims they carry.
    /// </summary>
    public interface ITokenHandler
    {
        /// <summary>
        /// Validates the given token: its signature, issuer, audience and lifetime.
        /// </summary>
        /// <param name="token">The serialized token.</param>
        /// <returns>The claims and lifetime of the token.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the token is not a well-formed token.</exception>
        /// <exception cref="TokenValidationException">Thrown when the token is well formed but not valid.</exception>
        TokenValidationResult ValidateToken(string token);
    }
}
