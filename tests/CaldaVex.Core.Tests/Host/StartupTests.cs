namespace CaldaVex.Core.Tests.Host
{
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Licensing;
    using CaldaVex.Core.Host.Licensing;
    using Xunit;

    public sealed class StartupTests
    {
        [Fact]
        public async Task StartRefusesAConfigurationThatBreaksAValidationRule()
        {
            var configuration = HostConfiguration.Read(new NameValueCollection { { "global.service.modules", "mobilechat" } }, new ConnectionStringSettingsCollection());

            using (var startup = new Startup())
            {
                var exception = await Assert.ThrowsAsync<HostStartException>(() => startup.StartAsync(configuration));
                Assert.Contains("The license token is not specified.", exception.Message);
            }
        }

        [Fact]
        public async Task LogOnIsRefusedWhenTheLicenceTokenCannotBeVerified()
        {
            var license = await HostLicense.ValidateAsync("eyJhbGciOiJSUzI1NiJ9.eyJzdWIiOiJ4In0.c2lnbmF0dXJl");
            var policy = new GlobalLicenseEnforcementPolicy(license,
                new LicenseDataValidatorFactory().CreateLicenseDataValidator(new MobileModuleConfigurationDependencyPolicy().LicensesValidationRules), TimestampProvider.Instance);

            Assert.Null(license.Licenses);
            await Assert.ThrowsAsync<LicenseComplianceException>(() => policy.AssertCompliantAsync());
        }
    }
}
