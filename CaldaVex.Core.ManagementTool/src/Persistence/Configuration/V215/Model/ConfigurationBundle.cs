namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Represents a bundle of configuration setting values, potentially serialized from a staging config file.
    /// Properties can potentially be null depending on whether or not they exist in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties.
    /// </summary>
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// Groups one section object per configuration area. Any of them may be null when that area
        /// was absent from the uploaded configuration.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
        {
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
        /// The add-in settings. This is null when the configuration uploaded contains no add-in
        /// section.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        /// <summary>
        /// Gets the values for the Foundation API feature configuration.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        /// <summary>
        /// Gets the values for the General configuration.
        /// </summary>
        internal GeneralConfiguration General { get; private set; }

        /// <summary>
        /// Gets the values for the UCMA adaptor configuration.
        /// </summary>
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        /// <summary>
        /// Gets the values for the MindAlign adaptor configuration.
        /// </summary>
        internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

        /// <summary>
        /// Gets the values for the Mobile Chat feature configuration.
        /// </summary>
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        /// <summary>
        /// Gets the values for the SharePoint feature configuration.
        /// </summary>
        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        /// <summary>
        /// Gets the values for the Web Client feature configuration.
        /// </summary>
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
