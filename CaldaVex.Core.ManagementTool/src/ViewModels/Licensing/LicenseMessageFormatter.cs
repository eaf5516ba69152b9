using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// Object for formatting license messages used in the management tool.
    /// </summary>
    internal sealed class LicenseMessageFormatter
        : ILicenseMessageFormatter
    {
        /// <summary>
        /// Gets an error message describing invalid validation problems.
        /// </summary>
        /// <param name="validationErrors">Validation errors that occurred after attempting encoding of the current configuration.</param>
        /// <returns>An error message describing the validation error that has occurred.</returns>
        public string GetLicenseValidationErrorMessage(IEnumerable<ValidationError<LicenseValidationErrorCode>> validationErrors)
        {
            // Precondition check
            AssertionHelper.NotNull(validationErrors, "validationErrors");

            // Put together error message
            var stringBuilder = new StringBuilder();
            // Layout is a description line, a blank line, then one line per error in input order.
            // Two errors give four lines; with no errors only the header and the blank line
            // remain.
            stringBuilder.AppendLine(TextResources.LicenseConfigurationErrorInvalidLicenseDescription);
            stringBuilder.AppendLine();
            foreach (ValidationError<LicenseValidationErrorCode> error in validationErrors)
            {
                // A duplicate error code repeats the same message line.
                stringBuilder.AppendLine(GetValidationErrorMessage(error.ErrorCode));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Retrieves the license details as strings for use in the management tool.
        /// </summary>
        /// <param name="licenseCollection">Configuration to extract license details from.</param>
        /// <param name="effectiveLicensedDeviceCapacityCalculator">Calculator for determining license information about mobile devices connected through the proxy.</param>
        /// <param name="effectiveLicensedUserCapacityCalculator">Calculator for determining license information about web users connected through the proxy.</param>
        /// <returns>Human-readable strings of the license details.</returns>
        public IEnumerable<string> GetLicenseDetails(LicenseCollection licenseCollection, IEffectiveLicensedCapacityCalculator effectiveLicensedDeviceCapacityCalculator, IEffectiveLicensedCapacityCalculator effectiveLicensedUserCapacityCalculator)
        {
            // Check parameters
            AssertionHelper.NotNull(licenseCollection, "licenseCollection");
            AssertionHelper.NotNull(effectiveLicensedDeviceCapacityCalculator, "effectiveLicensedDeviceCapacityCalculator");
            AssertionHelper.NotNull(effectiveLicensedUserCapacityCalculator, "effectiveLicensedUserCapacityCalculator");

            // This is an iterator, so nothing runs, including the argument checks above, until
            // enumeration starts.
            IEnumerable<ILicense> licenses = licenseCollection.Licenses;

            // Is mobile license?
            if (licenses.OfType<MobileModuleLicense>().Any())
            {
                // Get capacity information
                EffectiveLicensedCapacity licensedCapacity = effectiveLicensedDeviceCapacityCalculator.GetEffectiveLicensedCapacity(licenseCollection);
                if (!licensedCapacity.IsUnlimitedCapacity)
                {
                    // The maximum capacity fills the format's placeholder. The unlimited text
                    // carries no number.
                    yield return String.Format(TextResources.LimitedMobileLicenseDescription, licensedCapacity.MaximumCapacity);
                }
                else
                {
                    yield return String.Format(TextResources.UnlimitedMobileLicenseDescription);
                }
            }

            // Is web license?
            if (licenses.OfType<WebModuleLicense>().Any())
            {
                // Get capacity information
                EffectiveLicensedCapacity licensedCapacity = effectiveLicensedUserCapacityCalculator.GetEffectiveLicensedCapacity(licenseCollection);
                if (!licensedCapacity.IsUnlimitedCapacity)
                {
                    yield return String.Format(TextResources.LimitedWebLicenseDescription, licensedCapacity.MaximumCapacity);
                }
                else
                {
                    yield return String.Format(TextResources.UnlimitedWebLicenseDescription);
                }
            }

            // Is API license?
            if (licenses.OfType<ApiModuleLicense>().Any())
            {
                // Output order is always mobile, web, then API. Each appears at most once, however
                // many licences of that type exist. The API licence has no capacity, only its name
                // in the shared format.
                yield return String.Format(TextResources.LicenseDescriptionFormat, TextResources.ApiLicenseName);
            }
        }

        private static string GetValidationErrorMessage(LicenseValidationErrorCode licenseValidationErrorCode)
        {
            switch (licenseValidationErrorCode)
            {
                case LicenseValidationErrorCode.NoApiModuleLicense:
                    return TextResources.LicenseConfigurationErrorNoApiModule;
                case LicenseValidationErrorCode.NoDeviceCapacity:
                    return TextResources.LicenseConfigurationErrorNoDeviceCapacity;
                case LicenseValidationErrorCode.NoMobileModuleLicense:
                    return TextResources.LicenseConfigurationErrorNoMobileModule;
                case LicenseValidationErrorCode.NoWebModuleLicense:
                    return TextResources.LicenseConfigurationErrorNoWebModule;
                case LicenseValidationErrorCode.NoUserCapacity:
                    return TextResources.LicenseConfigurationErrorNoUserCapacity;
                default:
                    // An unrecognised code throws, which aborts the whole error message rather
                    // than skipping that one error.
                    throw new ArgumentException(String.Format("Cannot obtain error message for unrecognized license validation error code '{0}'.", licenseValidationErrorCode));
            }
        }
    }
}
