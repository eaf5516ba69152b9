/*
 * Groups the general settings, four feature configurations and two adaptor configurations into one
 * object. Each part is set once in the constructor and is only read afterwards, because the
 * setters are private and nothing else in the class assigns them.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model
{
	internal sealed class ConfigurationBundle
	{
		/// <summary>
		/// The parameters come in alphabetical type order, with general second, not in the order
		/// the properties are assigned, so positional callers must follow this signature. A null
		/// part is stored as given, without any check.
		/// </summary>
		public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, GroupChatAdaptorConfiguration groupChatAdaptorConfiguration, MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration)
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
