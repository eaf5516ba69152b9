/*
 * Describes what the Foundation API module needs from the host configuration. It expects only
 * Agent applications and a single agent-id identity claim type. It reports every optional
 * capability as false and expects no device types. Its only license requirement is that an
 * ApiModuleLicense exists. When it is combined with other policies in the composite, its false
 * flags never switch a capability off. Its Agent application type and agent-id claim type are
 * added to the merged lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents the module configuration dependency policy for the Foundation API module.
    /// </summary>
    public sealed class FoundationApiModuleConfigurationDependencyPolicy
        : IModuleConfigurationDependencyPolicy
    {
        /// <inheritdoc />
        public IEnumerable<ApplicationType> ExpectedApplicationTypes => EnumerableUtilities.ToEnumerable(ApplicationType.Agent);

        /// <inheritdoc />
        public IEnumerable<String> ExpectedIdentityClaimTypes => EnumerableUtilities.ToEnumerable(
            "http://schemas.zalvono.com/identity/claims/agentid");

        /// <inheritdoc />
        public Boolean AddInsEnabled => false;

        /// <inheritdoc />
        public Boolean AreCustomPreferencesSupported => false;

        /// <inheritdoc />
        public Boolean IsThrottlingSupported => false;

        /// <inheritdoc />
        public Boolean IsFileUploadingSupported => false;

        /// <inheritdoc />
        public Boolean IsNetworkProxySupported => false;

        /// <inheritdoc />
        public Boolean IsModalitySelectionSupported => false;

        /// <inheritdoc />
        public Boolean IsConversationHistoryLoadingSavingSupported => false;

        /// <inheritdoc />
        public Boolean IsAudioCallingSupported => false;

        /// <inheritdoc />
        public Boolean IsSettingUserPhotoSupported => false;

        /// <inheritdoc />
        public Boolean IsDecliningIncomingConversationsWhileAwayApplicable => false;

        /// <inheritdoc />
        public Boolean IsSettingGroupAliasesSupported => false;

        /// <inheritdoc />
        public IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> LicensesValidationRules =>
            EnumerableUtilities.ToEnumerable(
                new LicenseMustExistValidationRule<ApiModuleLicense>(LicenseValidationErrorCode.NoApiModuleLicense));

        /// <inheritdoc />
        public IEnumerable<ExpectedDeviceType> ExpectedDeviceTypes => Enumerable.Empty<ExpectedDeviceType>();

        /// <inheritdoc />
        public override String ToString()
        {
            // This text is what the composite policy joins into its own ToString output.
            return "[Foundation API Module Configuration Dependency Policy]";
        }
    }
}
