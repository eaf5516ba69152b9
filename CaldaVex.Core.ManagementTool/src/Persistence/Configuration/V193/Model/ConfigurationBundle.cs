/*
 * Groups the eight section objects of one configuration (general, foundation API, UCMA adaptor,
 * mobile chat, web client, add-ins, call routing and group aliases) into a single read-only value
 * that can be passed around as a unit. Each section is kept by reference exactly as passed, with
 * no null checks, so a missing section surfaces only when a caller reads it.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameter list puts the foundation API section before the general section, unlike
        /// the assignments below, so callers passing arguments by position must follow this
        /// parameter order.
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

        /// <summary>
        /// The section properties are internal, so only code in this assembly can read them; they
        /// have no setters, so a changed section needs a new bundle.
        /// </summary>
        internal AddInsConfiguration AddIns
        {
            get;
        }

        internal FoundationApiFeatureConfiguration FoundationApiFeature
        {
            get;
        }

        internal GeneralConfiguration General
        {
            get;
        }

        internal UcmaAdaptorConfiguration UcmaAdaptor
        {
            get;
        }

        internal MobileChatFeatureConfiguration MobileChatFeature
        {
            get;
        }

        internal WebClientFeatureConfiguration WebClientFeature
        {
            get;
        }

        internal CallRoutingConfiguration CallRouting
        {
            get;
        }

        internal GroupAliasesConfiguration GroupAliases
        {
            get;
        }
    }
}
