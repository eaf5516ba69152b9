/*
 * Describes what the Web module needs from the host configuration. It expects User applications on
 * Desktop devices, with userid, username and password identity claims. Every Boolean capability is
 * true except network proxy support. For licensing, a WebModuleLicense must exist, and a user
 * capacity must be derived from the unlimited or limited user capacity licenses; the error codes
 * are NoWebModuleLicense and NoUserCapacity. The provider also returns this policy for the
 * PrivateApi module identifier. In a composite, this policy alone switches on custom preferences,
 * audio calling, user photos and group aliases, since the other two module policies in this folder
 * report them as false.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents the configuration dependency policy for the Web module.
    /// </summary>
    public sealed class WebModuleConfigurationDependencyPolicy
        : IModuleConfigurationDependencyPolicy
    {
        /// <inheritdoc />
        public IEnumerable<ApplicationType> ExpectedApplicationTypes => EnumerableUtilities.ToEnumerable(ApplicationType.User);

        /// <inheritdoc />
        public IEnumerable<String> ExpectedIdentityClaimTypes => EnumerableUtilities.CreateEnumerable(
            "http://schemas.zalvono.com/identity/claims/userid",
            "http://schemas.zalvono.com/identity/claims/username",
            "http://schemas.zalvono.com/identity/claims/password");

        /// <inheritdoc />
        public Boolean AddInsEnabled => true;

        /// <inheritdoc />
        public Boolean AreCustomPreferencesSupported => true;

        /// <inheritdoc />
        public Boolean IsThrottlingSupported => true;

        /// <inheritdoc />
        public Boolean IsFileUploadingSupported => true;

        /// <inheritdoc />
        public Boolean IsNetworkProxySupported => false;

        /// <inheritdoc />
        public Boolean IsModalitySelectionSupported => true;

        /// <inheritdoc />
        public Boolean IsConversationHistoryLoadingSavingSupported => true;

        /// <inheritdoc />
        public Boolean IsAudioCallingSupported => true;

        /// <inheritdoc />
        public Boolean IsSettingUserPhotoSupported => true;

        /// <inheritdoc />
        public Boolean IsDecliningIncomingConversationsWhileAwayApplicable => true;

        /// <inheritdoc />
        public Boolean IsSettingGroupAliasesSupported => true;

        /// <inheritdoc />
        public IEnumerable<ExpectedDeviceType> ExpectedDeviceTypes => EnumerableUtilities.ToEnumerable(
            ExpectedDeviceType.Desktop);

        /// <inheritdoc />
        public IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> LicensesValidationRules =>
            EnumerableUtilities.CreateEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>>(
                new LicenseMustExistValidationRule<WebModuleLicense>(
                    LicenseValidationErrorCode.NoWebModuleLicense),
                new LicenseMustSpecifyCapacityValidationRule(
                    new EffectiveLicensedCapacityCalculator<UnlimitedUserCapacityLicense, LimitedUserCapacityLicense>(),
                    LicenseValidationErrorCode.NoUserCapacity));

        /// <inheritdoc />
        public override String ToString()
        {
            // The composite policy's ToString includes this text when it lists its inner policies.
            return "[Web Module Configuration Dependency Policy]";
        }
    }
}
