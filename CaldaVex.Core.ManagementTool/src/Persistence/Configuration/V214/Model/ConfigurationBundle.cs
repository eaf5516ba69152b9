/*
 * Groups the seven per-area configuration objects read from a staging file into one value so they
 * can be passed around together. Each property is set once by the constructor and has a private
 * setter, so outside code cannot change the bundle after it is built. The constructor makes no
 * null checks, so any section may be null.
 */
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// Parameters are positional, and their order differs from the assignment order below. The
        /// foundation API section comes first and the general section second, so callers must pass
        /// them in that order.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration)
        {
            General = generalConfiguration;
            FoundationApiFeature = foundationApiFeatureConfiguration;
            UcmaAdaptor = ucmaAdaptorConfiguration;
            MindAlignAdaptor = mindAlignAdaptorConfiguration;
            MobileChatFeature = mobileChatFeatureConfiguration;
            SharePointFeature = sharePointFeatureConfiguration;
            WebClientFeature = webClientFeatureConfiguration;
        }

        internal FoundationApiFeatureConfiguration FoundationApiFeature
        {
            get;
            private set;
        }

        internal GeneralConfiguration General
        {
            get;
            private set;
        }

        internal UcmaAdaptorConfiguration UcmaAdaptor
        {
            get;
            private set;
        }

        internal MindAlignAdaptorConfiguration MindAlignAdaptor
        {
            get;
            private set;
        }

        internal MobileChatFeatureConfiguration MobileChatFeature
        {
            get;
            private set;
        }

        internal SharePointFeatureConfiguration SharePointFeature
        {
            get;
            private set;
        }

        internal WebClientFeatureConfiguration WebClientFeature
        {
            get;
            private set;
        }
    }
}
