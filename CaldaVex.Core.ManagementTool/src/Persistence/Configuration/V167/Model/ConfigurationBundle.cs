/*
 * Groups the six per-area configuration objects (general, Foundation API, UCMA adaptor, mobile
 * chat, web client, add-ins) into one value, so the whole configuration can be passed around as a
 * unit. The class performs no validation: any section may be null and is stored as given. Only the
 * constructor sets the properties.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameter order differs from the property order: Foundation API comes first and
        /// general second. Because both are positional and of different types, a swap fails to
        /// compile rather than silently mixing the sections.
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

        internal AddInsConfiguration AddIns { get; private set; }
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }
        internal GeneralConfiguration General { get; private set; }
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
