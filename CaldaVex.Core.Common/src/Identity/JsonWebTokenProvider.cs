using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using CaldaVex.Core.Common.Runtime;
using Microsoft.IdentityModel.Tokens;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Issues JSON web tokens for one issuer and audience, signed with RSA-SHA256 when a signing key is given and
    /// unsigned otherwise.
    /// </summary>
    public sealed class JsonWebTokenProvider : ITokenProvider
    {
        private readonly string issuer;
        private readonly string audience;
        private readonly SigningCredentials signingCredentials;
        private readonly TimeSpan lifetime;
        private readonly Microsoft.IdentityModel.JsonWebTokens.JsonWebTokenHandler tokenHandler = new Microsoft.IdentityModel.JsonWebTokens.JsonWebTokenHandler();

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonWebTokenProvider"/> class.
        /// </summary>
        /// <param name="issuer">The issuer the tokens name.</param>
        /// <param name="audience">The audience the tokens name.</param>
        /// <param name="signingKey">The key with a private key that signs the tokens; null for unsigned tokens.</param>
        /// <param name="lifetime">The time a token is valid for when its validity is not given.</param>
        public JsonWebTokenProvider(string issuer, string audience, SecurityKey signingKey, TimeSpan lifetime)
        {
            AssertionHelper.NotNullOrEmpty(issuer, nameof(issuer));
            AssertionHelper.NotNullOrEmpty(audience, nameof(audience));

            this.issuer = issuer;
            this.audience = audience;
            this.signingCredentials = signingKey == null ? null : new SigningCredentials(signingKey, SecurityAlgorithms.RsaSha256);
            this.lifetime = lifetime;
        }

        /// <inheritdoc />
        public string CreateToken(IEnumerable<Claim> claims)
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;

            return CreateToken(claims, now, now + this.lifetime);
        }

        /// <inheritdoc />
        public string CreateToken(IEnumerable<Claim> claims, DateTimeOffset validFrom, DateTimeOffset validUntil)
        {
            AssertionHelper.NotNull(claims, nameof(claims));

            try
            {
                return this.tokenHandler.CreateToken(new SecurityTokenDescriptor
                {
                    Issuer = this.issuer,
                    Audience = this.audience,
                    Subject = new ClaimsIdentity(claims.ToList()),
                    IssuedAt = validFrom.UtcDateTime,
                    NotBefore = validFrom.UtcDateTime,
                    Expires = validUntil.UtcDateTime,
                    SigningCredentials = this.signingCredentials
                });
            }
            catch (Exception exception) when (exception is SecurityTokenException || exception is ArgumentException || exception is CryptographicException || exception is NotSupportedException)
            {
                throw new TokenGenerationException(string.Format("Could not create a token for issuer '{0}' and audience '{1}'.", this.issuer, this.audience), exception);
            }
        }

        public override string ToString()
        {
            return string.Format("[JSON Web Token Provider: Issuer='{0}', Audience='{1}', Signed='{2}', Lifetime='{3}']", this.issuer, this.audience, this.signingCredentials != null, this.lifetime);
        }
    }
}
