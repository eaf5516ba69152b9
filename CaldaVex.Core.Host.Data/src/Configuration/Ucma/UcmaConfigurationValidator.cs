namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Host.Data.Configuration.General;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a <see cref="IUcmaConfigurationValidator"/>.
    /// </summary>
    public sealed class UcmaConfigurationValidator : DataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>, IUcmaConfigurationValidator
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaConfigurationValidator"/> class.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="ucmaConfigurationPolicy">The UCMA configuration policy.</param>
        /// <param name="ucmaAdaptorConfiguration">The UCMA adaptor configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        public UcmaConfigurationValidator(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IUcmaConfigurationPolicy ucmaConfigurationPolicy, IReadOnlyUcmaAdaptorConfiguration ucmaAdaptorConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
            : base(GetValidationRules(moduleConfigurationDependencyPolicy, ucmaConfigurationPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration))
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "[UCMA Configuration Validator]";
        }

        /// <summary>
        /// Gets a value indicating whether Active Directory authentication is required.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>A value indicating whether Active Directory authentication is required.</returns>
        private static bool GetIsActiveDirectoryAuthenticationRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // The LDAP search filter is dependent on the types of identity claims that will be provided when submitting a request.
            return moduleConfigurationDependencyPolicy.ExpectedIdentityClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/username")
                || moduleConfigurationDependencyPolicy.ExpectedIdentityClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/userid");
        }

        /// <summary>
        /// Gets a value indicating whether the trused connection is required.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>A value indicating whether the trusted connection is required.</returns>
        private static bool GetIsTrustedConnectionRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // Determining whether or not the module application is an agent application (which requires a trusted connection) is dependent on the types of clients that the module application will offer integration points to.
            return moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.Agent);
        }

        /// <summary>
        /// Gets a value indicating whether group chat is enabled or not.
        /// </summary>
        /// <param name="adminConfigurableModalities">The admin configurable modalities.</param>
        /// <returns>The group chat enabled value.</returns>
        private static bool GetIsGroupChatEnabled(AdminConfigurableModalities adminConfigurableModalities)
        {
            return adminConfigurableModalities.HasFlag(AdminConfigurableModalities.GroupChat);
        }

        /// <summary>
        /// Gets a value indicating whether a custom preferences repository can be used.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy</param>
        /// <returns>A value indicating whether a custom preferences repository can be used.</returns>
        private static bool GetIsCustomPreferencesRepositorySupported(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // Determining whether a custom preferences repository can be used is dependent on whether or not the module application supports custom preferences.
            return moduleConfigurationDependencyPolicy.AreCustomPreferencesSupported;
        }

        /// <summary>
        /// Gets a value indicating whether a custom preferences repository must be configured.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="supportedModalities">The admin configurable modalities.</param>
        /// <param name="optionalModalities">The user configurable modalities.</param>
        /// <returns>A value indicating whether a custom preferences repository must be configured.</returns>
        private static bool GetIsCustomPreferencesRepositoryRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, AdminConfigurableModalities supportedModalities, UserConfigurableModalities optionalModalities)
        {
            // To determine whether a custom preferences repository must be configured, the following must be known: can be used (is supported), the types of clients that this module application will offer integration points to, whether the module application offers a chat modality to these clients, and whether the module application offers a group chat modality to these clients.
            return GetIsCustomPreferencesRepositorySupported(moduleConfigurationDependencyPolicy)
                && moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.User)
                && (!supportedModalities.HasFlag(AdminConfigurableModalities.GroupChat) || GetEffectiveOptionalModalitites(supportedModalities, optionalModalities).HasFlag(UserConfigurableModalities.GroupChat));
        }

        /// <summary>
        /// Gets the UCMA validation rules.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="ucmaConfigurationPolicy">The UCMA configuration policy.</param>
        /// <param name="ucmaAdaptorConfiguration">The UCMA adaptor configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>The validation rules to run.</returns>
        private static IEnumerable<IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>> GetValidationRules(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IUcmaConfigurationPolicy ucmaConfigurationPolicy, IReadOnlyUcmaAdaptorConfiguration ucmaAdaptorConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(ucmaConfigurationPolicy, "ucmaConfigurationPolicy");
            AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");

            var supportedModalities = generalConfiguration.AdminConfigurableModalities;
            var optionalModalities = generalConfiguration.OptionalModalities;
            var isActiveDirectoryAuthenticationRequired = GetIsActiveDirectoryAuthenticationRequired(moduleConfigurationDependencyPolicy);
            var isTrustedConnectionRequired = GetIsTrustedConnectionRequired(moduleConfigurationDependencyPolicy);
            var isGroupChatEnabled = GetIsGroupChatEnabled(supportedModalities);
            // The look-up server address is needed only when neither group chat auto-provisioning
            // nor multiple pool addresses apply; each of those replaces the single look-up server.
            var isGroupChatLookupServerAddressRequired = !ucmaConfigurationPolicy.IsGroupChatAutoProvisioningEffectivelyEnabled(ucmaAdaptorConfiguration) && !ucmaConfigurationPolicy.AreMultipleGroupChatPoolAddressesAvailable(ucmaAdaptorConfiguration);
            var isCustomPreferencesRepositoryRequired = GetIsCustomPreferencesRepositoryRequired(moduleConfigurationDependencyPolicy, supportedModalities, optionalModalities);
            var isExchangeConfigurationRequired = ucmaConfigurationPolicy.IsExchangeConnectivityRequired(moduleConfigurationDependencyPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
            var isAutoProvisioningApplicationIdRequired = ucmaConfigurationPolicy.IsAutoProvisioningEffectivelyEnabled(ucmaAdaptorConfiguration);
            var isPrivateFileTransferEnabled = generalConfigurationPolicy.IsPrivateFileTransferEffectivelyEnabled(moduleConfigurationDependencyPolicy, generalConfiguration);
            var isAudioCallingAvailable = generalConfigurationPolicy.IsAudioCallingAvailable(moduleConfigurationDependencyPolicy, generalConfiguration);
            // This is the counterpart of the look-up server condition: with auto-provisioning off,
            // exactly one of the two group chat rules is added, depending on whether multiple pool
            // addresses are available.
            var areMultipleGroupChatPoolAddressesRequired = !ucmaConfigurationPolicy.IsGroupChatAutoProvisioningEffectivelyEnabled(ucmaAdaptorConfiguration) && ucmaConfigurationPolicy.AreMultipleGroupChatPoolAddressesAvailable(ucmaAdaptorConfiguration);

            // All configurations must have Active Directory settings configured.
            yield return new ActiveDirectoryNamingContextMustBeSuppliedValidationRule();
            // These Active Directory rules are added for every configuration, whatever the module
            // application type or enabled modalities.
            yield return new ActiveDirectoryServerNameMustBeSuppliedValidationRule();
            yield return new ActiveDirectoryServerPortMustBeValidValidationRule();
            yield return new ActiveDirectoryTimeoutMustBeGreaterThanZeroValidationRule();

            // Active Directory authentication specific settings must be configured.
            if (isActiveDirectoryAuthenticationRequired)
            {
                // Added only when the expected identity claims include a user name or user
                // identifier, since the search filter is built from those claims.
                yield return new ActiveDirectorySearchFilterTemplateMustBeSuppliedValidationRule();
                yield return new ActiveDirectoryMembershipGroupNameMustBeSuppliedValidationRule();
            }

            // A trusted connection cannot have debug mode enabled.
            if (isTrustedConnectionRequired)
            {
                // Added only when agent applications are expected, because those need the trusted
                // connection.
                yield return new DebugModeMustBeDisabledValidationRule();
            }

            // Group chat specific settings must be configured.
            if (isGroupChatEnabled)
            {
                // Both group chat rules sit inside the group chat check, so neither is added when
                // the admin modalities do not include group chat, even if auto-provisioning or
                // pools are configured.
                if (isGroupChatLookupServerAddressRequired)
                {
                    yield return new LookupServerAddressMustBeSuppliedValidationRule();
                }

                if (areMultipleGroupChatPoolAddressesRequired)
                {
                    yield return new GroupChatPoolAddressesMustBeSpecifiedValidationRule();
                }
            }

            // Custom preferences repository path must be configured.
            if (isCustomPreferencesRepositoryRequired)
            {
                // Required only for user applications that support custom preferences, and then
                // only when group chat is not offered or users can choose group chat.
                yield return new CustomPreferencesDirectoryMustBeNonWhitespaceValidationRule();
            }

            // Exchange specific settings must be configured.
            if (isExchangeConfigurationRequired)
            {
                yield return new ExchangeAutodiscoverUrlsMustBeValidValidationRule();
                yield return new ExchangeWebServicesUrlMustBeValidValidationRule();
            }

            // Follows the policy's effective auto-provisioning setting, not just the raw flag.
            if (isAutoProvisioningApplicationIdRequired)
            {
                yield return new AutoProvisioningApplicationIdMustBeSuppliedValidationRule();
            }

            // General settings.
            yield return new LocalServerFqdnMustBeSuppliedValidationRule();
            yield return new ServerNameMustBeSuppliedValidationRule();
            yield return new ServerPortMustBeValidValidationRule();
            yield return new ListenPortMustBeValidValidationRule();
            yield return new PlatformCertificateMustBeSuppliedValidationRule();
            yield return new LocalPreferencesRepositoryPathMustBeSuppliedValidationRule();
            // Added unconditionally; the rule itself checks the admin modalities, so it reports
            // nothing when private file transfer is not enabled.
            yield return new UcmaServerVersionMustBeCompatibleToEnablePrivateFileTransfersValidationRule(generalConfiguration);

            if (isAudioCallingAvailable)
            {
                // Unlike the file transfer rule above, this one is added only when audio calling
                // is available, and the rule also checks the admin modalities itself.
                yield return new UcmaServerVersionMustBeCompatibleToEnableAudioModalityValidationRule(generalConfiguration);
            }

            if (isPrivateFileTransferEnabled)
            {
                yield return new PrivateFileTransferCacheDirectoryMustBeNonWhitespaceValidationRule();
            }

            // Both session timeouts are checked for every configuration.
            yield return new IdleSessionTimeoutMustBeGreaterThanZeroValidationRule();
            yield return new AwaySessionTimeoutMustBeGreaterThanZeroValidationRule();
        }

        /// <summary>
        /// Gets the effective optional modalities.
        /// </summary>
        /// <param name="supportedModalities">The admin enabled modalities.</param>
        /// <param name="optionalModalities">The optional modalities.</param>
        /// <returns>The effective optional modalites.</returns>
        private static UserConfigurableModalities GetEffectiveOptionalModalitites(AdminConfigurableModalities supportedModalities, UserConfigurableModalities optionalModalities)
        {
            // Users can choose optional modalities only when both instant messaging and group chat
            // are enabled by the admin; otherwise none count. For example, GroupChat enabled
            // without InstantMessaging gives None.
            const AdminConfigurableModalities chatGroupChatModalitiesFlag = AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat;

            // HasFlag on the combined value is true only when both bits are set, not either one.
            return supportedModalities.HasFlag(chatGroupChatModalitiesFlag) ? optionalModalities : UserConfigurableModalities.None;
        }

        #endregion Methods
    }
}
