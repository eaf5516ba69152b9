/*
 * Groups the seven per-area configuration objects read from a V27 staging file into one object,
 * with one property per area, so callers can pass the whole configuration around together. Nothing
 * is checked, so any area may be null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class ConfigurationBundle
    {
        #region Constructors

        /// <summary>
        /// Parameters come in alphabetical order of type, with General second, unlike the
        /// assignment order below. Because every area is a distinct type, passing arguments in the
        /// wrong order fails to compile rather than swapping values.
        /// </summary>
        public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
            GeneralConfiguration generalConfiguration,
            GroupChatAdaptorConfiguration groupChatAdaptorConfiguration,
            MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration,
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
            SharePointFeatureConfiguration sharePointFeatureConfiguration,
            WebClientFeatureConfiguration webClientFeatureConfiguration)
        {
            this.General = generalConfiguration;
            this.FoundationApiFeature = foundationApiFeatureConfiguration;
            this.GroupChatAdaptor = groupChatAdaptorConfiguration;
            this.MindAlignAdaptor = mindAlignAdaptorConfiguration;
            this.MobileChatFeature = mobileChatFeatureConfiguration;
            this.SharePointFeature = sharePointFeatureConfiguration;
            this.WebClientFeature = webClientFeatureConfiguration;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Setters are private and only the constructor assigns them, so the bundle's references
        /// never change after construction; the objects they point to are not copied.
        /// </summary>
        internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

        internal GeneralConfiguration General { get; private set; }

        internal GroupChatAdaptorConfiguration GroupChatAdaptor { get; private set; }

        internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

        internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

        internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

        internal WebClientFeatureConfiguration WebClientFeature { get; private set; }

        #endregion
    }
}
