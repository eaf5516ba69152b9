/*
 * Describes what the Mobile module needs from the host configuration. It expects User applications
 * on Mobile devices, with username and password identity claims. It turns on add-ins, throttling,
 * file uploading, network proxy, modality selection, conversation history and declining
 * conversations while away. Custom preferences, audio calling, user photos and group aliases are
 * turned off. For licensing, a MobileModuleLicense must exist, and a device capacity must be
 * derived from the unlimited or limited device capacity licenses. Each read of
 * LicensesValidationRules creates new rule instances. Of the three module policies in this folder,
 * only this one reports network proxy support, so it alone turns that flag on in a composite.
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
    /// Represents the configuration dependency policy for the Mobile module.
    /// </summary>
    public sealed class MobileModuleConfigurationDependencyPolicy
        : IModuleConfigurationDependencyPolicy
    {
        /// <inheritdoc />
        public IEnumerable<ApplicationType> ExpectedApplicationTypes => EnumerableUtilities.ToEnumerable(ApplicationType.User);

        /// <inheritdoc />
        public IEnumerable<String> ExpectedIdentityClaimTypes => EnumerableUtilities.CreateEnumerable(
            "http://schemas.zalvono.com/identity/claims/username",
            "http://schemas.zalvono.com/identity/claims/password");

        /// <inheritdoc />
        public Boolean AddInsEnabled => true;

        /// <inheritdoc />
        public Boolean AreCustomPreferencesSupported => false;

        /// <inheritdoc />
        public Boolean IsThrottlingSupported => true;

        /// <inheritdoc />
        public Boolean IsFileUploadingSupported => true;

        /// <inheritdoc />
        public Boolean IsNetworkProxySupported => true;

        /// <inheritdoc />
        public Boolean IsModalitySelectionSupported => true;

        /// <inheritdoc />
        public Boolean IsConversationHistoryLoadingSavingSupported => true;

        /// <inheritdoc />
        public Boolean IsAudioCallingSupported => false;

        /// <inheritdoc />
        public Boolean IsSettingUserPhotoSupported => false;

        /// <inheritdoc />
        public Boolean IsDecliningIncomingConversationsWhileAwayApplicable => true;

        /// <inheritdoc />
        public Boolean IsSettingGroupAliasesSupported => false;

        /// <inheritdoc />
        public IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> LicensesValidationRules =>
            EnumerableUtilities.CreateEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>>(
                new LicenseMustExistValidationRule<MobileModuleLicense>(
                    LicenseValidationErrorCode.NoMobileModuleLicense),
                new LicenseMustSpecifyCapacityValidationRule(
                    new EffectiveLicensedCapacityCalculator<UnlimitedDeviceCapacityLicense, LimitedDeviceCapacityLicense>(),
                    LicenseValidationErrorCode.NoDeviceCapacity));

        /// <inheritdoc />
        public IEnumerable<ExpectedDeviceType> ExpectedDeviceTypes => EnumerableUtilities.ToEnumerable(
            ExpectedDeviceType.Mobile);

        /// <inheritdoc />
        public override String ToString()
        {
            // The composite policy's ToString includes this text when it lists its inner policies.
            return "[Mobile Module Configuration Dependency Policy]";
        }
    }
}
