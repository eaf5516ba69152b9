/*
 * Groups the seven configuration sections into one object that can be passed around as a unit:
 * general, Foundation API, UCMA adaptor, mobile chat, SharePoint, web client and add-ins. Each
 * section comes in through the constructor and is exposed by an internal property with a private
 * setter, so the bundle cannot be rearranged after construction. No section is checked for null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// All seven parameters have different types, so swapping two arguments fails to compile.
        /// The assignments below follow a different order from the parameters, which has no effect
        /// because each property is set by name.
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
            General = generalConfiguration;
            FoundationApiFeature = foundationApiFeatureConfiguration;
            UcmaAdaptor = ucmaAdaptorConfiguration;
            MobileChatFeature = mobileChatFeatureConfiguration;
            SharePointFeature = sharePointFeatureConfiguration;
            WebClientFeature = webClientFeatureConfiguration;
            AddIns = addInsConfiguration;
        }

        internal AddInsConfiguration AddIns { get; private set; }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
