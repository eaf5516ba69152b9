namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Defines a container class that all configuration attributes are stored within on deserialization from the configuration staging file.
    /// Each property represents a sub-section of the final staging file and contains their corresponding configuration attributes.
    /// </summary>
    internal sealed class ConfigurationBundle {
        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationBundle" /> class.
        /// </summary>
        /// <param name="foundationApiFeatureConfiguration">The Foundation API feature configuration</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <param name="ucmaAdaptorConfiguration">The <see cref="UcmaAdaptorConfiguration" /> configuration</param>
        /// <param name="mindAlignAdaptorConfiguration">The MindAlign adaptor configuration.</param>
        /// <param name="mobileChatFeatureConfiguration">The mobile chat feature configuration.</param>
        /// <param name="sharePointFeatureConfiguration">The share point feature configuration.</param>
        /// <param name="webClientFeatureConfiguration">The web client feature configuration.</param>
        /// <param name="addInsConfiguration">The add-ins configuration.</param>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration) {
            // Assignment order does not matter. Each section is stored as given, and any of them
            // may be null.
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MindAlignAdaptor = mindAlignAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        /// <summary>
        /// Gets configuration relating to add-ins.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        /// <summary>
        /// Gets configuration relating to the Foundation API feature.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        /// <summary>
        /// Gets configuration relating to the general configuration.
        /// </summary>
        internal GeneralConfiguration General { get; private set; }

        /// <summary>
        /// Gets configuration relating to the UCMA Adaptor.
        /// </summary>
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        /// <summary>
        /// Gets configuration relating to the MindAlign Adaptor.
        /// </summary>
        internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

        /// <summary>
        /// Gets configuration relating to the Mobile Chat feature.
        /// </summary>
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        /// <summary>
        /// Gets configuration relating to the SharePoint feature.
        /// </summary>
        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        /// <summary>
        /// Gets configuration relating to the Web Client feature.
        /// </summary>
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
