/*
 * Groups the eight per-section objects of one configuration into a single object so they can be
 * passed around together. Each section is stored exactly as passed, with no null check and no
 * copy, and none can be replaced after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {

    internal sealed class ConfigurationBundle {

        /// <summary>
        /// The parameter order differs from the assignment order below: the Foundation API section
        /// comes first and the general section second, so positional callers must follow this
        /// signature.
        /// </summary>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration,
            AddInsConfiguration addInsConfiguration,
            CallRoutingConfiguration callRoutingConfiguration,
            GroupAliasesConfiguration groupAliasesConfiguration) {

            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
            this.CallRouting = callRoutingConfiguration;
            this.GroupAliases = groupAliasesConfiguration;
        }

        /// <summary>
        /// Getters are internal and have no setters, so the bundle always exposes the same eight
        /// references it was built with.
        /// </summary>
        internal AddInsConfiguration AddIns { get; }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; }

        internal GeneralConfiguration General { get; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; }

        internal WebClientFeatureConfiguration WebClientFeature { get; }

        internal CallRoutingConfiguration CallRouting { get; }

        internal GroupAliasesConfiguration GroupAliases { get; }
    }
}
