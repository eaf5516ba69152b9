/*
 * Gathers the eight per-area V31 configuration objects into one container so they travel together;
 * the properties are internal with private setters, so the set is fixed once built.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
	internal sealed class ConfigurationBundle
	{
		/// <summary>
		/// Arguments are positional, and their order (foundation API first, general second) differs
		/// from the property order; each has a distinct type, so a misordered call fails to compile
		/// rather than swapping values. Nothing checks for null, so an absent section is stored as
		/// null.
		/// </summary>
		public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, SharePointFeatureConfiguration sharePointFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration)
		{
			General = generalConfiguration;
			FoundationApiFeature = foundationApiFeatureConfiguration;
			UcmaAdaptor = ucmaAdaptorConfiguration;
			MindAlignAdaptor = mindAlignAdaptorConfiguration;
			MobileChatFeature = mobileChatFeatureConfiguration;
			SharePointFeature = sharePointFeatureConfiguration;
			WebClientFeature = webClientFeatureConfiguration;
			AddIns = addInsConfiguration;
		}

		internal AddInsConfiguration AddIns { get; private set; }

		internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

		internal GeneralConfiguration General { get; private set; }

		internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

		internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

		internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

		internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

		internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
	}
}
