using System.Linq;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    ///     Dictates requirements, behaviour, and connectivity for Exchange in the UCMA module.
    /// </summary>
    /// <seealso cref="IUcmaConfigurationExchangeConnectivityPolicy" />
    public sealed class UcmaConfigurationExchangeConnectivityPolicy : IUcmaConfigurationExchangeConnectivityPolicy
    {
        [NotNull]
        private readonly IUcmaConfigurationConversationHistoryPolicy ucmaConfigurationConversationHistoryPolicy;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UcmaConfigurationExchangeConnectivityPolicy" /> class.
        /// </summary>
        /// <param name="ucmaConfigurationConversationHistoryPolicy"> Ucma conversation history policy. </param>
        public UcmaConfigurationExchangeConnectivityPolicy([NotNull] IUcmaConfigurationConversationHistoryPolicy ucmaConfigurationConversationHistoryPolicy)
        {
            AssertionHelper.NotNull(ucmaConfigurationConversationHistoryPolicy, nameof(ucmaConfigurationConversationHistoryPolicy));

            // The stored history policy is consulted by IsExchangeConnectivityRequired when
            // deciding whether history saving requires Exchange.
            this.ucmaConfigurationConversationHistoryPolicy = ucmaConfigurationConversationHistoryPolicy;
        }

        /// <summary>
        ///     Returns whether exchange connectivity is applicable.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <returns>
        ///     <b>true</b> if the expected application types include user applications; <b>false</b> otherwise.
        /// </returns>
        public bool IsExchangeConnectivityApplicable([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // Exchange connectivity applies only when user applications are among the expected
            // application types; an empty list means it is not applicable.
            return moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.User);
        }

        /// <summary>
        ///     Returns whether <b>exchange connectivity is required</b>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     Policy imposed on the configuration of the modules that need to be running
        ///     for the current module.
        /// </param>
        /// <param name="configuration"> The configuration. </param>
        /// <param name="generalConfigurationPolicy"> The general configuration policy. </param>
        /// <param name="generalConfiguration"> The general configuration. </param>
        /// <returns> <b>true</b> if exchange connectivity is required; <b>false</b> otherwise. </returns>
        public bool IsExchangeConnectivityRequired([NotNull] IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, [NotNull] IReadOnlyUcmaAdaptorConfiguration configuration, [NotNull] IGeneralConfigurationPolicy generalConfigurationPolicy, [NotNull] IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(configuration, nameof(configuration));
            // generalConfigurationPolicy is not null-checked here, although it is dereferenced
            // below whenever neither instant messaging nor effective history saving is true.
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            var isInstantMessagingEnabled = generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging);

            // Requires applicability and at least one of: the instant messaging modality,
            // effective history saving, or effective user-photo setting. Evaluation short-circuits
            // in that order.
            return IsExchangeConnectivityApplicable(moduleConfigurationDependencyPolicy)
                   && (isInstantMessagingEnabled
                       || ucmaConfigurationConversationHistoryPolicy.IsConversationHistorySavingEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration, generalConfiguration)
                       || generalConfigurationPolicy.IsSetUserPhotoEffectivelyEnabled(moduleConfigurationDependencyPolicy, generalConfiguration));
        }
    }
}
