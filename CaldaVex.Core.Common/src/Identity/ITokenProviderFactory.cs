using CaldaVex.Core.Common.Configuration;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Creates token providers for an issuer and an audience.
    /// </summary>
    public interface ITokenProviderFactory
    {
        /// <summary>
        /// Creates a provider of tokens signed with the private key of the given certificate.
        /// </summary>
        /// <param name="issuer">The issuer the tokens name.</param>
        /// <param name="audience">The audience the tokens name.</param>
        /// <param name="signingCertificate">The certificate whose private key signs the tokens.</param>
        /// <returns>The token provider.</returns>
        ITokenProvider Create(string issuer, string audience, ICertificate signingCertificate);

        /// <summary>
        /// Creates a provider of unsigned tokens (their trust comes from a signed token they carry as a claim).
        /// </summary>
        /// <param name="issuer">The issuer the tokens name.</param>
        /// <param name="audience">The audience the tokens name.</param>
        /// <returns>The token provider.</returns>
        ITokenProvider Create(string issuer, string audience);
    }
}
