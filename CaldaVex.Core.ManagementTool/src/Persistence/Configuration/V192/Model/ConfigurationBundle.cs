/*
 * Groups the eight per-area settings objects into one read-only object, so a full configuration
 * set can be passed around as a unit. The areas are general, Foundation API, UCMA adaptor, mobile
 * chat, web client, add-ins, call routing and group aliases. Each constructor argument goes
 * unchanged into the property for its area, and none is checked for null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameter order differs from both the assignment order and the property order, so
        /// callers passing arguments by position must follow this list.
        /// </summary>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration,
            AddInsConfiguration addInsConfiguration,
            CallRoutingConfiguration callRoutingConfiguration,
            GroupAliasesConfiguration groupAliasesConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
            this.CallRouting = callRoutingConfiguration;
            this.GroupAliases = groupAliasesConfiguration;
        }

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
