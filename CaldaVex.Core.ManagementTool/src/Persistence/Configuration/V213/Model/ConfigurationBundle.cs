/*
 * Groups the seven sections of one configuration into a single object. The constructor fills it
 * once, and after that it is only read through internal getters. No section is checked, so any of
 * them may be null if the caller passes null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The foundation API section comes before the general section in the parameter list. All
        /// seven parameter types differ, so passing a section in the wrong position fails to
        /// compile instead of mixing sections up.
        /// </summary>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, 
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            SharePointFeatureConfiguration sharePointFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MindAlignAdaptor = mindAlignAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
        }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
