using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Host.Data.Licensing;
using Xunit;

namespace CaldaVex.Core.Tests.HostData
{
    public class LicenseTokenHandlerTests
    {
        private sealed class RefusingTokenHandler : ITokenHandler
        {
            public TokenValidationResult ValidateToken(string token)
            {
                throw new TokenValidationException("The signing key is not known.", TokenValidationFailureReason.UnknownSigningAuthority);
            }
        }

        [Fact]
        public async Task FactoryCannotStartWithoutTheEmbeddedIssuerCertificate()
        {
            var factory = new LicenseTokenHandlerFactory();

            await Assert.ThrowsAsync<LicenseTokenHandlerFactoryInitializationException>(() => factory.InitializeAsync());
            Assert.Throws<InvalidOperationException>(() => factory.CreateLicenseTokenHandler());
        }

        [Fact]
        public void TokenThatCannotBeVerifiedIsRefused()
        {
            var handler = new LicenseTokenHandler(new RefusingTokenHandler(), new ClaimsToLicenseTranslator(), new ClaimsToLicenseMetadataTranslator());

            var exception = Assert.Throws<LicenseTokenValidationException>(() => handler.ValidateLicenseToken("header.payload.signature"));

            Assert.Equal(LicenseTokenValidationFailureReason.InvalidSignature, exception.FailureReason);
        }
    }
}
