using System;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class IdentityTokenTests
    {
        private const string Issuer = "issuer.test";
        private const string Audience = "audience.test";
        private static readonly SecurityKey IssuerKey = new RsaSecurityKey(RSA.Create(2048)) { KeyId = "issuer-key" };
        private static readonly SecurityKey ForeignKey = new RsaSecurityKey(RSA.Create(2048)) { KeyId = "foreign-key" };
        private static readonly Claim[] Claims = { new Claim("http://schemas.zalvono.com/identity/claims/userid", "alice@example.test") };

        private readonly JsonWebTokenHandler handler = new JsonWebTokenHandler(Issuer, Audience, IssuerKey);

        [Fact]
        public void PhotoDownloadTokenGivesBackItsPhotoIdAndAForgedOneIsRefused()
        {
            var photoTokens = new UserPhotoDownloadTokenHandler(new JsonWebTokenProvider(Issuer, Audience, IssuerKey, TimeSpan.FromHours(1)), handler);
            var forger = new UserPhotoDownloadTokenHandler(new JsonWebTokenProvider(Issuer, Audience, ForeignKey, TimeSpan.FromHours(1)), handler);

            Assert.Equal("photo-7", photoTokens.GetUserPhotoId(photoTokens.CreateFileDownloadToken("photo-7")));
            Assert.Throws<ArgumentException>(() => photoTokens.GetUserPhotoId(forger.CreateFileDownloadToken("photo-7")));
        }

        [Fact]
        public void ValidTokenGivesItsClaimsAndLifetime()
        {
            var from = DateTimeOffset.FromUnixTimeSeconds(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60);
            var until = from.AddDays(30);

            var result = handler.ValidateToken(new JsonWebTokenProvider(Issuer, Audience, IssuerKey, TimeSpan.Zero).CreateToken(Claims, from, until));

            Assert.Equal("alice@example.test", result.ClaimsIdentity.GetFirstClaimValue(Claims[0].Type));
            Assert.Equal(from, result.ValidFrom);
            Assert.Equal(until, result.ValidUntil);
        }

        [Fact]
        public void RefusedTokenCarriesTheReasonItWasRefusedFor()
        {
            var now = DateTimeOffset.UtcNow;

            Assert.Equal(TokenValidationFailureReason.Expired, Refuse(new JsonWebTokenProvider(Issuer, Audience, IssuerKey, TimeSpan.Zero).CreateToken(Claims, now.AddHours(-2), now.AddHours(-1))));
            Assert.Equal(TokenValidationFailureReason.NotYetValid, Refuse(new JsonWebTokenProvider(Issuer, Audience, IssuerKey, TimeSpan.Zero).CreateToken(Claims, now.AddHours(1), now.AddHours(2))));
            Assert.Equal(TokenValidationFailureReason.InvalidAudience, Refuse(new JsonWebTokenProvider(Issuer, "other.test", IssuerKey, TimeSpan.FromHours(1)).CreateToken(Claims)));
            Assert.Equal(TokenValidationFailureReason.InvalidIssuer, Refuse(new JsonWebTokenProvider("other.test", Audience, IssuerKey, TimeSpan.FromHours(1)).CreateToken(Claims)));
            Assert.Equal(TokenValidationFailureReason.UnknownSigningAuthority, Refuse(new JsonWebTokenProvider(Issuer, Audience, ForeignKey, TimeSpan.FromHours(1)).CreateToken(Claims)));
            string valid = new JsonWebTokenProvider(Issuer, Audience, IssuerKey, TimeSpan.FromHours(1)).CreateToken(Claims);
            Assert.Equal(TokenValidationFailureReason.InvalidSignature, Refuse(valid.Substring(0, valid.Length - 4) + (valid.EndsWith("AAAA") ? "BBBB" : "AAAA")));
            Assert.Equal(TokenValidationFailureReason.NoSignature, Refuse(new JsonWebTokenProvider(Issuer, Audience, null, TimeSpan.FromHours(1)).CreateToken(Claims)));
            Assert.Throws<ArgumentException>(() => handler.ValidateToken("not-a-token"));
        }

        private TokenValidationFailureReason Refuse(string token)
        {
            return Assert.Throws<TokenValidationException>(() => handler.ValidateToken(token)).FailureReason;
        }
    }
}
