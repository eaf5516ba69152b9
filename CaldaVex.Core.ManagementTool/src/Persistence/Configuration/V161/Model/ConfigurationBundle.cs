namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    /// <summary>
    /// The ConfigurationBundle class encapsulates the set of config objects that make up
    /// a standard CaldaVex configuration entity.
    /// </summary>
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationBundle"/> class.
        /// </summary>
        /// <param name="foundationApiFeatureConfiguration">
        /// The Core Host Foundation API configuration.
        /// </param>
        /// <param name="generalConfiguration">
        /// The Core Host general configuration (including logging).
        /// </param>
        /// <param name="ucmaAdaptorConfiguration">
        /// The Core Host UCMA group chat adaptor configuration.
        /// </param>
        /// <param name="mobileChatFeatureConfiguration">
        /// The Mobile Chat feature configuration.
        /// </param>
        /// <param name="sharePointFeatureConfiguration">
        /// The SharePoint feature configuration.
        /// </param>
        /// <param name="webClientFeatureConfiguration">
        /// The Web Client feature configuration.
        /// </param>
        /// <param name="addInsConfiguration">
        /// The Add Ins configuration.
        /// </param>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
        {
            // The assignments follow a different order from the parameters. The parameters are
            // matched by name, so reordering these lines has no effect.
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        /// <summary>
        /// Gets the Add-Ins configuration.
        /// </summary>
        internal AddInsConfiguration AddIns
        {
            get; private set;

        }
        /// <summary>
        /// Gets the Core Host Foundation API feature configuration.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature
        {
            get; private set;
            
        }

        /// <summary>
        /// Gets the Core Host general configuration.
        /// </summary>
        internal GeneralConfiguration General
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Core Host Group Chat Adaptor feature configuration.
        /// </summary>
        internal UcmaAdaptorConfiguration UcmaAdaptor
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Mobile Chat feature configuration.
        /// </summary>
        internal MobileChatFeatureConfiguration MobileChatFeature
        {
            get; private set;
        }

        /// <summary>
        /// Gets the SharePoint feature configuration.
        /// </summary>
        internal SharePointFeatureConfiguration SharePointFeature
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Web Client feature configuration.
        /// </summary>
        internal WebClientFeatureConfiguration WebClientFeature
        {
            get; private set;
        }
    }
}
