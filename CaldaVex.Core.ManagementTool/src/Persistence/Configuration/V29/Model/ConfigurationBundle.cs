/*
 * Groups the seven per-area configuration models into one object. The object is filled once
 * through the constructor and is read-only afterwards, since every setter is private. No argument
 * is checked, so any area may be null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameters come in a different order from the assignments below. Each parameter has
        /// its own type, so passing them out of order fails to compile rather than mixing up the
        /// areas.
        /// </summary>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            SharePointFeatureConfiguration sharePointFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration
        )
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MindAlignAdaptor = mindAlignAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
        }

        /// <summary>
        /// Set only by the constructor, and holds whatever was passed, including null.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }
        internal GeneralConfiguration General { get; private set; }
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }
        internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }
        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
