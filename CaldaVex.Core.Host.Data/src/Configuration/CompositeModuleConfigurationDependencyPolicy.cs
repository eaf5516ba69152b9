/*
 * Combines several module policies into one answer for the whole host. Each Boolean capability is
 * true when any inner policy reports it. The list properties merge the inner lists, and the claim,
 * application and device types have duplicates removed. Every property is worked out again from
 * the inner policies each time it is read; nothing is cached.
 * ModuleConfigurationDependencyPolicyProvider builds this type from a list with one policy per
 * enabled module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents a module configuration dependency policy which is composed of other module configuration dependency policies.
    /// </summary>
    public sealed class CompositeModuleConfigurationDependencyPolicy
        : IModuleConfigurationDependencyPolicy
    {
        /// <summary>
        /// The stored sequence is enumerated again on every property read, so it should be a
        /// materialized collection; the provider passes a List. An empty collection makes every
        /// flag false and every list empty, because Any returns false and SelectMany yields
        /// nothing.
        /// </summary>
        private readonly IEnumerable<IModuleConfigurationDependencyPolicy> featureConfigurationDependencyPolicies;

        /// <summary>
        /// Initialises a new instance of the <see cref="CompositeModuleConfigurationDependencyPolicy"/> class.
        /// </summary>
        /// <param name="featureConfigurationDependencyPolicies">The inner feature configuration dependency policies.</param>
        public CompositeModuleConfigurationDependencyPolicy(
            IEnumerable<IModuleConfigurationDependencyPolicy> featureConfigurationDependencyPolicies)
        {
            // The inner policies are not checked individually here; a null element would only fail
            // when a property is read.
            AssertionHelper.NotNull(featureConfigurationDependencyPolicies, nameof(featureConfigurationDependencyPolicies));

            // The sequence is kept as given. Because properties read it lazily, any later change
            // to the caller's collection shows up in the composite's answers. Example: with the
            // Web and Mobile policies, IsNetworkProxySupported is true because Mobile reports
            // true. ExpectedIdentityClaimTypes gives the userid, username and password types once
            // each, since Distinct removes the repeated username and password.
            // LicensesValidationRules is not de-duplicated, so it returns all four rules, two from
            // each policy.
            this.featureConfigurationDependencyPolicies = featureConfigurationDependencyPolicies;
        }

        /// <inheritdoc/>
        public Boolean AddInsEnabled => featureConfigurationDependencyPolicies.Any(cp => cp.AddInsEnabled);

        /// <inheritdoc/>
        public Boolean AreCustomPreferencesSupported => featureConfigurationDependencyPolicies.Any(cp => cp.AreCustomPreferencesSupported);

        /// <inheritdoc/>
        public Boolean IsThrottlingSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsThrottlingSupported);

        /// <inheritdoc/>
        public Boolean IsFileUploadingSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsFileUploadingSupported);

        /// <inheritdoc/>
        public Boolean IsAudioCallingSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsAudioCallingSupported);

        /// <inheritdoc />
        public Boolean IsSettingUserPhotoSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsSettingUserPhotoSupported);

        /// <inheritdoc/>
        public Boolean IsDecliningIncomingConversationsWhileAwayApplicable => featureConfigurationDependencyPolicies.Any(cp => cp.IsDecliningIncomingConversationsWhileAwayApplicable);

        /// <inheritdoc/>
        public IEnumerable<String> ExpectedIdentityClaimTypes => featureConfigurationDependencyPolicies.SelectMany(cp => cp.ExpectedIdentityClaimTypes).Distinct();

        /// <inheritdoc/>
        public IEnumerable<ApplicationType> ExpectedApplicationTypes => featureConfigurationDependencyPolicies.SelectMany(cp => cp.ExpectedApplicationTypes).Distinct();

        /// <inheritdoc />
        public IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> LicensesValidationRules => featureConfigurationDependencyPolicies.SelectMany(p => p.LicensesValidationRules);

        /// <inheritdoc />
        public Boolean IsNetworkProxySupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsNetworkProxySupported);

        /// <inheritdoc />
        public Boolean IsModalitySelectionSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsModalitySelectionSupported);

        /// <inheritdoc />
        public Boolean IsConversationHistoryLoadingSavingSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsConversationHistoryLoadingSavingSupported);

        /// <inheritdoc />
        public Boolean IsSettingGroupAliasesSupported => featureConfigurationDependencyPolicies.Any(cp => cp.IsSettingGroupAliasesSupported);

        /// <inheritdoc />
        public IEnumerable<ExpectedDeviceType> ExpectedDeviceTypes => featureConfigurationDependencyPolicies.SelectMany(cp => cp.ExpectedDeviceTypes).Distinct();

        /// <inheritdoc/>
        public override String ToString() => $"[Composite Feature Configuration Dependency Policy: Inner Policies='{String.Join(", ", this.featureConfigurationDependencyPolicies)}']";
    }
}
