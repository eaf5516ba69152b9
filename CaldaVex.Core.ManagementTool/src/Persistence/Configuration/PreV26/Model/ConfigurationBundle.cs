/*
 * Groups the seven per-area configuration objects read from an older installation into one value
 * that can be passed around as a whole; the setters are private and only the constructor assigns
 * them.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class ConfigurationBundle
	{
		/// <summary>
		/// The parameter order differs from the property order, with the FoundationApi
		/// configuration coming before General; the distinct parameter types make a mix-up fail to
		/// compile, and null is accepted for any part since nothing is checked.
		/// </summary>
		public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration,
			GroupChatAdaptorConfiguration groupChatAdaptorConfiguration, MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration,
			MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration,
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

		internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

		internal GeneralConfiguration General { get; private set; }

		internal GroupChatAdaptorConfiguration GroupChatAdaptor { get; private set; }

		internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

		internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

		internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

		internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
	}
}
