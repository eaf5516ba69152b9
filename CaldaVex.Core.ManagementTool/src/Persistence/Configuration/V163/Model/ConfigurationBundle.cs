namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    /// <summary>
    /// Bundle of configuration settings that can be read via a <see cref="StagingConfigFileReader"/>.
    /// </summary>
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The order of the parameters differs from the order of the assignments below; callers
        /// pass the arguments by position, so check the order of the parameters.
        /// </summary>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            SharePointFeatureConfiguration sharePointFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration,
            AddInsConfiguration addInsConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        /// <summary>
        /// Configuration associated with add-ins.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        /// <summary>
        /// Configuration associated with the Foundation API.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        /// <summary>
        /// Configuration for settings that span all features and could be used by many different services.
        /// </summary>
        internal GeneralConfiguration General { get; private set; }

        /// <summary>
        /// Configuration for settings associated with the UCMA adaptor component.
        /// </summary>
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        /// <summary>
        /// Gets the mobile chat feature configuration.
        /// </summary>
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        /// <summary>
        /// Gets the share point feature configuration.
        /// </summary>
        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        /// <summary>
        /// Gets the web client feature configuration.
        /// </summary>
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
