/*
 * Groups the eight per-area configuration objects of the V30 model into one object: general
 * settings, two adaptors, four features and add-ins. The constructor stores each argument as given
 * with no null checks, so any section may be null. The properties have private setters, so no
 * section reference can be replaced after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameter order differs from the assignment order below. Callers passing arguments
        /// by position must follow the signature: foundation API first, general second, add-ins
        /// last.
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

        internal AddInsConfiguration AddIns { get; private set; }
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }
        internal GeneralConfiguration General { get; private set; }
        internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }
        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }
        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }
        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }
        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
