using System;
using System.Linq;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Licensing;
using Xunit;

namespace CaldaVex.Core.Tests.HostData
{
    public class ModuleLicenseRulesTests
    {
        private static LicenseValidationErrorCode[] ValidateMobileLicenses(params ILicense[] licenses)
        {
            var collection = new LicenseCollection(licenses, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1), new ILicenseMetadata[] { new LicenseHolderMetadata("Holder") });
            return new MobileModuleConfigurationDependencyPolicy().LicensesValidationRules
                .SelectMany(rule => rule.Validate(collection))
                .Select(error => error.ErrorCode)
                .ToArray();
        }

        [Fact]
        public void ModuleLicenseWithLimitedDeviceCapacityPasses()
        {
            Assert.Empty(ValidateMobileLicenses(new MobileModuleLicense(), new LimitedDeviceCapacityLicense(10)));
        }

        [Fact]
        public void UnlimitedDeviceCapacityCountsAsCapacity()
        {
            Assert.Empty(ValidateMobileLicenses(new MobileModuleLicense(), new UnlimitedDeviceCapacityLicense()));
        }

        [Fact]
        public void MissingModuleLicenseAndUserCapacityOnlyAreReported()
        {
            var codes = ValidateMobileLicenses(new WebModuleLicense(), new LimitedUserCapacityLicense(10), new UnlimitedUserCapacityLicense());

            Assert.Equal(new[] { LicenseValidationErrorCode.NoMobileModuleLicense, LicenseValidationErrorCode.NoDeviceCapacity }, codes);
        }
    }
}
