/*
 * Groups the six parsed sections of one configuration into a single object that is passed around
 * as a unit; each section is stored as given, so any of them may be null, and the private setters
 * keep a section from being swapped after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class ConfigurationBundle
    {
        #region Constructors

        /// <summary>
        /// The parameter order, with the Foundation API section first and the general section
        /// second, differs from the assignment and property order, so positional callers must
        /// follow this signature rather than the property list.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
        {
            General = generalConfiguration;
            FoundationApiFeature = foundationApiFeatureConfiguration;
            UcmaAdaptor = ucmaAdaptorConfiguration;
            MobileChatFeature = mobileChatFeatureConfiguration;
            WebClientFeature = webClientFeatureConfiguration;
            AddIns = addInsConfiguration;
        }

        #endregion Constructors

        #region Properties

        internal AddInsConfiguration AddIns { get; private set; }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }

        #endregion Properties
    }
}
