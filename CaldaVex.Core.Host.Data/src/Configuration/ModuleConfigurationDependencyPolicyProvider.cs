/*
 * Turns a set of module identifiers into one combined dependency policy. Each identifier is mapped
 * to a new per-module policy, and the results are wrapped in a
 * CompositeModuleConfigurationDependencyPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents a provider of module configuration dependency policies.
    /// </summary>
    public sealed class ModuleConfigurationDependencyPolicyProvider
        : IModuleConfigurationDependencyPolicyProvider
    {
        /// <inheritdoc/>
        public IModuleConfigurationDependencyPolicy GetFeatureConfigurationDependencyPolicy(
            IEnumerable<ModuleIdentifier> modules)
        {
            AssertionHelper.NotNull(modules, nameof(modules));

            // ToList runs the mapping immediately, so an unknown identifier throws here instead of
            // on a later property read, and the composite gets a fixed list. Repeated identifiers
            // produce repeated policies. This does not change the flags or the de-duplicated
            // lists, but it does repeat license rules. An empty input gives a composite where
            // every flag is false.
            return new CompositeModuleConfigurationDependencyPolicy(
                modules.Select<ModuleIdentifier, IModuleConfigurationDependencyPolicy>(ModuleConfigurationDependencyPolicyProvider.GetFeatureConfigurationDependencyPolicy)
                    .ToList());
        }

        private static IModuleConfigurationDependencyPolicy GetFeatureConfigurationDependencyPolicy(
            ModuleIdentifier moduleIdentifier)
        {
            switch (moduleIdentifier)
            {
                case ModuleIdentifier.FoundationApi:
                    return new FoundationApiModuleConfigurationDependencyPolicy();
                case ModuleIdentifier.MobileChat:
                    return new MobileModuleConfigurationDependencyPolicy();
                // PrivateApi is mapped to the Web module policy.
                case ModuleIdentifier.PrivateApi:
                    return new WebModuleConfigurationDependencyPolicy();
                default:
                    // Any identifier without a case, including values outside the enum, fails the
                    // whole GetFeatureConfigurationDependencyPolicy call.
                    throw new ArgumentException(
                        $"Cannot generate module configuration dependency policy for unknown module identifier value '{moduleIdentifier}'.");
            }
        }
    }
}
