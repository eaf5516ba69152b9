namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Configuration defined in the file.
    /// </summary>
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationBundle"/> class.
        /// </summary>
        /// <param name="foundationApiFeatureConfiguration">Foundation API Feature configuration.</param>
        /// <param name="generalConfiguration">General configuration.</param>
        /// <param name="ucmaAdaptorConfiguration">Ucma adaptor configuration.</param>
        /// <param name="mobileChatFeatureConfiguration">Mobile Chat Feature configuration.</param>
        /// <param name="sharePointFeatureConfiguration">SharePoint Feature configuration.</param>
        /// <param name="webClientFeatureConfiguration">WebClient Feature configuration.</param>
        /// <param name="addInsConfiguration">AddIns configuration.</param>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            SharePointFeatureConfiguration sharePointFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration,
            AddInsConfiguration addInsConfiguration)
        {
            // Parameter order differs from the order of these assignments. Callers pass arguments
            // by position, so check the parameter list when adding a section.
            this.General = generalConfiguration;
            // Each section is stored as given and may be null; this bundle does not check that
            // sections are present.
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        /// <summary>
        /// Gets the Add-ins configuration.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        /// <summary>
        /// Gets the Foundation API Feature configuration.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        /// <summary>
        /// Gets the General configuration.
        /// </summary>
        internal GeneralConfiguration General { get; private set; }

        /// <summary>
        /// Gets the Ucma Adaptor configuration.
        /// </summary>
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        /// <summary>
        /// Gets the Mobile Chat Feature Configuration.
        /// </summary>
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        /// <summary>
        /// Gets the SharePoint Feature Configuration.
        /// </summary>
        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        /// <summary>
        /// Gets the WebClient Feature configuration.
        /// </summary>
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
