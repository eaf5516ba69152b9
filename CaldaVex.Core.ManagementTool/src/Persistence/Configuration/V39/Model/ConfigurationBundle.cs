/*
 * Groups the per-feature configuration sections (general, foundation API, UCMA adaptor, mobile
 * chat, SharePoint, web client and add-ins) into one object. The constructor stores each section
 * reference as given, with no null checks, so any section may be null. The private setters keep
 * the bundle unchanged once it is built.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class ConfigurationBundle
    {
        #region Mandatory Constructor

        /// <summary>
        /// Parameter order differs from assignment order: the foundation API section comes first
        /// and the general section second, so positional callers must follow this signature rather
        /// than the property order.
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

        #endregion

        #region Optional Properties

        /// <summary>
        /// Each section property is internal and set only by the constructor, so a null here is
        /// exactly what the caller passed.
        /// </summary>
        internal AddInsConfiguration AddIns
        {
            get;
            private set;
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

        #endregion
    }
}
