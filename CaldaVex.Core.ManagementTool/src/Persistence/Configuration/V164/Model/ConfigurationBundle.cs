/*
 * Groups one instance of each per-section configuration model (general, Foundation API, UCMA
 * adaptor, mobile chat, SharePoint, web client and add-ins) into a single object. The bundle is
 * passed around as the whole configuration. Its properties are internal with private setters, so
 * only the constructor fills them. No section is checked or defaulted, so any of them may be null
 * and readers must allow for that.
 */
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameters come in a different order from the assignments below. Because every
        /// parameter has a distinct type, a misordered call fails to compile rather than silently
        /// swapping sections.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, 
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration, 
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        internal AddInsConfiguration AddIns { get; private set;  }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }

    }
}
