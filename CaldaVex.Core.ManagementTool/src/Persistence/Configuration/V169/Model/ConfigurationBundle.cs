namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Encapsulates configuration in a clean separated structure.
    /// </summary>
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        /// <param name="foundationApiFeatureConfiguration">Foundation API configuration, can be null.</param>
        /// <param name="generalConfiguration">General configuration, cannot be null.</param>
        /// <param name="ucmaAdaptorConfiguration">UCMA Adaptor configuration, can be null.</param>
        /// <param name="mobileChatFeatureConfiguration">Mobile Chat configuration, can be null.</param>
        /// <param name="webClientFeatureConfiguration">Web Client configuration, can be null.</param>
        /// <param name="addInsConfiguration">Add-In configuration, can be null.</param>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration,
            AddInsConfiguration addInsConfiguration)
        {
            // Only the general configuration is documented as required. No checks are made here,
            // though, so a null passed for any argument is stored unchanged.
            General = generalConfiguration;
            FoundationApiFeature = foundationApiFeatureConfiguration;
            UcmaAdaptor = ucmaAdaptorConfiguration;
            MobileChatFeature = mobileChatFeatureConfiguration;
            WebClientFeature = webClientFeatureConfiguration;
            // Null for a feature section means that section is absent, so consumers must check
            // each optional property before use.
            AddIns = addInsConfiguration;
        }

        /// <summary>
        /// Gets the Add-Ins configuration.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        /// <summary>
        /// Gets the Foundation API configuration.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        /// <summary>
        /// Gets the General configuration.
        /// </summary>
        internal GeneralConfiguration General { get; private set; }

        /// <summary>
        /// Gets the UCMA Adaptor configuration.
        /// </summary>
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        /// <summary>
        /// Gets the Mobile Chat configuration.
        /// </summary>
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        /// <summary>
        /// Gets the Web Client configuration.
        /// </summary>
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
