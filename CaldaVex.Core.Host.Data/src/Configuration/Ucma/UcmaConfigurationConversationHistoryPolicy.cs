using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    ///     Dictates requirements, behaviour, and connectivity for the conversation history in the UCMA module.
    /// </summary>
    /// <seealso cref="IUcmaConfigurationConversationHistoryPolicy" />
    public sealed class UcmaConfigurationConversationHistoryPolicy : IUcmaConfigurationConversationHistoryPolicy
    {
        /// <summary>
        ///     Returns whether conversation history loading and saving is applicable for the specified modules.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <returns>
        ///     <b>true</b> if the conversation history loading and saving is applicable; <b>false</b> otherwise.
        /// </returns>
        public bool IsConversationHistoryLoadingSavingApplicable([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // Applicability depends solely on the dependency policy; the adaptor configuration
            // does not affect it.
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            return moduleConfigurationDependencyPolicy.IsConversationHistoryLoadingSavingSupported;
        }

        /// <summary>
        ///     Returns whether it is possible for conversation history to be saved for the supplied policies and data.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <param name="generalConfiguration"> The general configuration </param>
        /// <returns>
        ///     <b>true</b> if it is possible for conversation history to be saved; <b>false</b> otherwise
        /// </returns>
        public bool IsConversationHistorySavingAvailable([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, [NotNull] IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Saving is available only when the policy supports it and the instant messaging flag
            // is set in the admin-configurable modalities. HasFlag returns true if the value
            // contains that bit, even when other modalities are also set.
            return IsConversationHistoryLoadingSavingApplicable(moduleConfigurationDependencyPolicy) && generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging);
        }

        /// <summary>
        ///     Returns whether <b>conversation history saving is effectively enabled</b>. Conversation history saving is effectively
        ///     enabled if it is available (via modality restriction or hard coding) and it has been enabled via
        ///     <see cref="IReadOnlyUcmaAdaptorConfiguration.IsConversationHistorySavingEnabled" />.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <param name="configuration"> The configuration. </param>
        /// <param name="generalConfiguration"> The general configuration </param>
        /// <returns> <b>true</b> if conversation history saving is effectively enabled; <b>false</b> otherwise. </returns>
        public bool IsConversationHistorySavingEffectivelyEnabled([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, [NotNull] IReadOnlyUcmaAdaptorConfiguration configuration, [NotNull] IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Both availability and the configuration's own saving switch are required; either one
            // being false disables saving.
            return IsConversationHistorySavingAvailable(moduleConfigurationDependencyPolicy, generalConfiguration) && configuration.IsConversationHistorySavingEnabled;
        }

        /// <summary>
        ///     Returns whether conversation history loading is available. This does not necessarily mean that it is enabled, but
        ///     rather that it has been restricted or hard coded and it would be possible to enable it.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <param name="configuration"> The configuration. </param>
        /// <param name="generalConfiguration"> The general configuration. </param>
        /// <returns> <b>true</b> if conversation history loading is available; <b>false</b> otherwise </returns>
        public bool IsConversationHistoryLoadingAvailable([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, [NotNull] IReadOnlyUcmaAdaptorConfiguration configuration, [NotNull] IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Loading availability is defined as saving being effectively enabled, so loading can
            // never be available while saving is off.
            return IsConversationHistorySavingEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration, generalConfiguration);
        }

        /// <summary>
        ///     Returns whether <b>conversation history loading is effectively enabled</b>. Conversation history loading is
        ///     effectively enabled if it is available (via modality restriction or hard coding) and it has been enabled via
        ///     <see cref="IReadOnlyUcmaAdaptorConfiguration.IsConversationHistoryLoadingEnabled" />.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <param name="configuration"> The configuration. </param>
        /// <param name="generalConfiguration"> The general configuration </param>
        /// <returns> <b>true</b> if conversation history loading is effectively enabled; <b>false</b> otherwise. </returns>
        public bool IsConversationHistoryLoadingEffectivelyEnabled([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, [NotNull] IReadOnlyUcmaAdaptorConfiguration configuration, [NotNull] IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Loading therefore needs applicability, instant messaging, the saving switch and the
            // loading switch all to be true. For example, with saving disabled, enabling loading
            // has no effect.
            return IsConversationHistoryLoadingAvailable(moduleConfigurationDependencyPolicy, configuration, generalConfiguration) && configuration.IsConversationHistoryLoadingEnabled;
        }
    }
}
