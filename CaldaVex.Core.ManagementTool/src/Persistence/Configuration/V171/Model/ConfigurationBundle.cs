/*
 * Groups the six per-area configuration objects from one configuration read into a single
 * container that callers pass around. Each reference is stored as given, null included. Only the
 * constructor sets the properties, so the grouping does not change afterwards.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameter order differs from the property order: the Foundation API part comes first
        /// and General second. Positional callers must follow this signature, not the property
        /// list.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
                                      GeneralConfiguration generalConfiguration,
                                      UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
                                      MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
                                      WebClientFeatureConfiguration webClientFeatureConfiguration,
                                      AddInsConfiguration addInsConfiguration
            )
        {
            General = generalConfiguration;
            FoundationApiFeature = foundationApiFeatureConfiguration;
            UcmaAdaptor = ucmaAdaptorConfiguration;
            MobileChatFeature = mobileChatFeatureConfiguration;
            WebClientFeature = webClientFeatureConfiguration;
            AddIns = addInsConfiguration;
        }

        internal AddInsConfiguration AddIns { get; private set; }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
