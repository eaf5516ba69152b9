/*
 * Groups the six configuration sections into one object, each held by an internal property that
 * only the constructor sets. No validation happens here: any section may be null, and the bundle
 * passes along exactly the objects it was given.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class ConfigurationBundle
    {
        #region Constructors

        /// <summary>
        /// The parameters start with the FoundationApi section, not General, and the assignments
        /// below follow a different order. Because all six parameter types differ, passing them in
        /// the wrong order fails to compile rather than mixing sections up.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        #endregion

        #region Internal Properties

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

        internal WebClientFeatureConfiguration WebClientFeature
        {
            get;
            private set;
        }

        #endregion
    }
}
