/*
 * Groups one object per configuration section (general, foundation API, UCMA adaptor, mobile chat,
 * web client and add-ins) into a single bundle whose properties are assigned only in the
 * constructor. The constructor takes the foundation API section first and the general section
 * second, the reverse of how it assigns them. A positional caller must follow the parameter list,
 * not the property order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    /// <summary>
    /// Holds all the configurations for each feature.
    /// </summary>
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// No argument is checked, so any section may be null and is stored as null.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        /// <summary>
        /// Internal getters with private setters let other code in the assembly read a section but
        /// not replace it after construction.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
