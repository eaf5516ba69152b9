using System;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using Microsoft.IdentityModel.Tokens;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Creates <see cref="JsonWebTokenProvider"/>s whose tokens are valid for a fixed lifetime unless their validity is
    /// given.
    /// </summary>
    public sealed class JsonWebTokenProviderFactory : ITokenProviderFactory
    {
        private readonly TimeSpan lifetime;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonWebTokenProviderFactory"/> class.
        /// </summary>
        /// <param name="lifetime">The time a token is valid for when its validity is not given.</param>
        public JsonWebTokenProviderFactory(TimeSpan lifetime)
        {
            this.lifetime = lifetime;
        }

        /// <inheritdoc />
        public ITokenProvider Create(string issuer, string audience, ICertificate signingCertificate)
        {
            AssertionHelper.NotNull(signingCertificate, nameof(signingCertificate));

            return new JsonWebTokenProvider(issuer, audience, new X509SecurityKey(signingCertificate.X509Certificate), this.lifetime);
        }

        /// <inheritdoc />
        public ITokenProvider Create(string issuer, string audience)
        {
            return new JsonWebTokenProvider(issuer, audience, null, this.lifetime);
        }

        public override string ToString()
        {
            return string.Format("[JSON Web Token Provider Factory: Lifetime='{0}']", this.lifetime);
        }
    }
}
