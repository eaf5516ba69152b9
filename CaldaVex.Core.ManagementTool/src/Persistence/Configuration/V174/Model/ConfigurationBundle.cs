/*
 * Groups the six per-section models into one object so a whole configuration can be passed around
 * as a unit. Each section is stored as given, and nothing checks for null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    internal sealed class ConfigurationBundle
    {
        /// <summary>
        /// The parameter order puts FoundationApi first and General second, unlike the assignment
        /// and property order below. Positional callers must follow the parameter list.
        /// </summary>
        public ConfigurationBundle(
            FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration,
            AddInsConfiguration addInsConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.UcmaAdaptor = ucmaAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
            this.AddIns = addInsConfiguration;
        }

        /// <summary>
        /// These are internal properties with private setters, and no code in the class reassigns
        /// them after the constructor.
        /// </summary>
        internal AddInsConfiguration AddIns { get; private set; }

        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
    }
}
