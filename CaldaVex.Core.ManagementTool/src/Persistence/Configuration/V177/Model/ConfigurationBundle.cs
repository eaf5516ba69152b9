/*
 * Groups the six per-area configuration objects (general, Foundation API, UCMA adaptor, mobile
 * chat, web client and add-ins) into one object so they can be passed around together; the
 * constructor sets each one, and internal getters expose them.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    internal sealed class ConfigurationBundle
    {
        #region Constructors

        /// <summary>
        /// The parameter order puts the Foundation API settings first and the general settings
        /// second, which differs from the order of the assignments and the properties, so
        /// positional callers must follow this signature. Null arguments are stored as they are.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
                                   GeneralConfiguration generalConfiguration,
                                   UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
                                   MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
                                   WebClientFeatureConfiguration webClientFeatureConfiguration,
                                   AddInsConfiguration addInsConfiguration)
        {
            General = generalConfiguration;
            FoundationApiFeature = foundationApiFeatureConfiguration;
            UcmaAdaptor = ucmaAdaptorConfiguration;
            MobileChatFeature = mobileChatFeatureConfiguration;
            WebClientFeature = webClientFeatureConfiguration;
            AddIns = addInsConfiguration;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setters are private and only the constructor assigns them, so a bundle's references
        /// do not change after it is created.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }
        internal GeneralConfiguration General { get; private set; }
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }

        #endregion
    }
}
