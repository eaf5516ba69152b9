/*
 * Formats license text: one message built from a set of validation errors, and a list of detail
 * lines for a license collection, using separate capacity calculators for devices and users.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    internal interface ILicenseMessageFormatter
    {
        string GetLicenseValidationErrorMessage(IEnumerable<ValidationError<LicenseValidationErrorCode>> validationErrors);

        IEnumerable<string> GetLicenseDetails(
            LicenseCollection licenseCollection,
            IEffectiveLicensedCapacityCalculator effectiveLicensedDeviceCapacityCalculator,
            IEffectiveLicensedCapacityCalculator effectiveLicensedUserCapacityCalculator);
    }
}
