/*
 * Immutable aggregate grouping the seven section objects of one configuration set: general,
 * foundation API, UCMA adaptor, mobile chat, web client, add-ins and call routing. Consumers read
 * each section through an internal property. The bundle does no validation, so any section is null
 * if the caller passed null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class ConfigurationBundle
	{
		/// <summary>
		/// Parameter order differs from property order: the foundation API section comes first and
		/// general second. Positional callers must follow this signature exactly, or use named
		/// arguments.
		/// </summary>
		public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration, GeneralConfiguration generalConfiguration, UcmaAdaptorConfiguration ucmaAdaptorConfiguration, MobileChatFeatureConfiguration mobileChatFeatureConfiguration, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsConfiguration, CallRoutingConfiguration callRoutingConfiguration)
		{
			this.General = generalConfiguration;
			this.FoundationApiFeature = foundationApiFeatureConfiguration;
			this.UcmaAdaptor = ucmaAdaptorConfiguration;
			this.MobileChatFeature = mobileChatFeatureConfiguration;
			this.WebClientFeature = webClientFeatureConfiguration;
			this.AddIns = addInsConfiguration;
			this.CallRouting = callRoutingConfiguration;
		}

		internal AddInsConfiguration AddIns { get; }

		internal FoundationApiFeatureConfiguration FoundationApiFeature { get; }

		internal GeneralConfiguration General { get; }

		internal UcmaAdaptorConfiguration UcmaAdaptor { get; }

		internal MobileChatFeatureConfiguration MobileChatFeature { get; }

		internal WebClientFeatureConfiguration WebClientFeature { get; }

		internal CallRoutingConfiguration CallRouting { get; }
	}
}
