using System;
using System.Security.Claims;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using TokenValidationParameters = Microsoft.IdentityModel.Tokens.TokenValidationParameters;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Validates signed JSON web tokens issued by one issuer to one audience: the signature must check against the
    /// signing key, and the token must carry an expiry and be within its lifetime.
    /// </summary>
    public sealed class JsonWebTokenHandler : ITokenHandler
    {
        /// <summary>
        /// The difference between the clocks of issuer and validator that is tolerated.
        /// </summary>
        private static readonly TimeSpan ClockSkew = TimeSpan.FromMinutes(5);

        private readonly string issuer;
        private readonly string audience;
        private readonly SecurityKey signingKey;
        private readonly Microsoft.IdentityModel.JsonWebTokens.JsonWebTokenHandler tokenHandler = new Microsoft.IdentityModel.JsonWebTokens.JsonWebTokenHandler();

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonWebTokenHandler"/> class.
        /// </summary>
        /// <param name="issuer">The issuer tokens must name.</param>
        /// <param name="audience">The audience tokens must name.</param>
        /// <param name="signingKey">The key that checks the signatures, e.g. an <see cref="X509SecurityKey"/> of the issuer's certificate.</param>
        public JsonWebTokenHandler(string issuer, string audience, SecurityKey signingKey)
        {
            AssertionHelper.NotNullOrEmpty(issuer, nameof(issuer));
            AssertionHelper.NotNullOrEmpty(audience, nameof(audience));
            AssertionHelper.NotNull(signingKey, nameof(signingKey));

            this.issuer = issuer;
            this.audience = audience;
            this.signingKey = signingKey;
        }

        /// <inheritdoc />
        public TokenValidationResult ValidateToken(string token)
        {
            AssertionHelper.NotNullOrEmpty(token, nameof(token));

            JsonWebToken jsonWebToken;

            try
            {
                jsonWebToken = new JsonWebToken(token);
            }
            catch (Exception exception) when (exception is ArgumentException || exception is SecurityTokenMalformedException || exception is FormatException)
            {
                throw new ArgumentException("The given token is not a well-formed JSON web token.", nameof(token), exception);
            }

            if (!jsonWebToken.IsSigned)
            {
                throw new TokenValidationException("The given token is not valid as it has no signature.", TokenValidationFailureReason.NoSignature);
            }

            TokenValidationParameters parameters = new TokenValidationParameters
            {
                ValidIssuer = this.issuer,
                ValidAudience = this.audience,
                IssuerSigningKey = this.signingKey,
                RequireSignedTokens = true,
                RequireExpirationTime = true,
                ValidateIssuer = true,
                ValidateAudience = true,
                ValidateLifetime = true,
                ValidateIssuerSigningKey = false,
                ClockSkew = ClockSkew
            };

            Microsoft.IdentityModel.Tokens.TokenValidationResult result = this.tokenHandler.ValidateTokenAsync(jsonWebToken, parameters).GetAwaiter().GetResult();

            if (!result.IsValid)
            {
                TokenValidationFailureReason failureReason = GetFailureReason(result.Exception);

                Logger.Verbose("Refusing token from issuer '{0}' for audience '{1}' with failure reason '{2}'.", jsonWebToken.Issuer, jsonWebToken.Audiences, failureReason);

                throw new TokenValidationException(string.Format("The given token is not valid ({0}).", failureReason), result.Exception, failureReason);
            }

            return new TokenValidationResult(new ClaimsIdentity(result.ClaimsIdentity.Claims, result.ClaimsIdentity.AuthenticationType), new DateTimeOffset(jsonWebToken.ValidFrom, TimeSpan.Zero), new DateTimeOffset(jsonWebToken.ValidTo, TimeSpan.Zero));
        }

        public override string ToString()
        {
            return string.Format("[JSON Web Token Handler: Issuer='{0}', Audience='{1}', Signing Key='{2}']", this.issuer, this.audience, this.signingKey.KeyId);
        }

        private static TokenValidationFailureReason GetFailureReason(Exception exception)
        {
            switch (exception)
            {
                case SecurityTokenExpiredException _:
                    return TokenValidationFailureReason.Expired;
                case SecurityTokenNotYetValidException _:
                    return TokenValidationFailureReason.NotYetValid;
                case SecurityTokenNoExpirationException _:
                    return TokenValidationFailureReason.NoExpirationTooFarInTheFuture;
                case SecurityTokenInvalidLifetimeException _:
                    return TokenValidationFailureReason.InvalidLifetime;
                case SecurityTokenInvalidAudienceException _:
                    return TokenValidationFailureReason.InvalidAudience;
                case SecurityTokenInvalidIssuerException _:
                    return TokenValidationFailureReason.InvalidIssuer;
                case SecurityTokenSignatureKeyNotFoundException _:
                    return TokenValidationFailureReason.UnknownSigningAuthority;
                case SecurityTokenInvalidSignatureException _:
                    return TokenValidationFailureReason.InvalidSignature;
                default:
                    return TokenValidationFailureReason.Other;
            }
        }
    }
}
