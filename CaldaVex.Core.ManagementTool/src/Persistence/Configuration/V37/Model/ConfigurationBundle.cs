namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Bundles the configuration as a whole as represented by this version of the applications model.
	/// </summary>
	internal sealed class ConfigurationBundle
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="ConfigurationBundle"/> class.
		/// </summary>
		/// <param name="foundationApiFeatureConfiguration">
		/// Contains the configuration for the foundation API feature.
		/// </param>
		/// <param name="generalConfiguration">
		/// Contains the general configuration for the system.
		/// </param>
		/// <param name="ucmaAdaptorConfiguration">
		/// Contains the configuration for the UCMA adaptor.
		/// </param>
		/// <param name="mindAlignAdaptorConfiguration">
		/// Contains the configuration for the Mindalign adaptor.
		/// </param>
		/// <param name="mobileChatFeatureConfiguration">
		/// Contains the configuration for the mobile chat feature.
		/// </param>
		/// <param name="sharePointFeatureConfiguration">
		/// Contains the configuration for the share point feature.
		/// </param>
		/// <param name="webClientFeatureConfiguration">
		/// Contains the configuration for the web client feature.
		/// </param>
		/// <param name="addInsConfiguration">
		/// Contains configuration for add ins.
		/// </param>
		public ConfigurationBundle(FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
			GeneralConfiguration generalConfiguration,
			UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
			MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration,
			MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
			SharePointFeatureConfiguration sharePointFeatureConfiguration,
			WebClientFeatureConfiguration webClientFeatureConfiguration,
			AddInsConfiguration addInsConfiguration)
		{
			// The properties are set in a different order from the parameters, so callers must
			// match arguments by name and type. Every section may be null, since nothing is
			// checked here.
			this.General = generalConfiguration;
			this.FoundationApiFeature = foundationApiFeatureConfiguration;
			this.UcmaAdaptor = ucmaAdaptorConfiguration;
			this.MindAlignAdaptor = mindAlignAdaptorConfiguration;
			this.MobileChatFeature = mobileChatFeatureConfiguration;
			this.SharePointFeature = sharePointFeatureConfiguration;
			this.WebClientFeature = webClientFeatureConfiguration;
			this.AddIns = addInsConfiguration;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets the configuration for the add ins.
		/// </summary>
		internal AddInsConfiguration AddIns { get; private set; }

		/// <summary>
		/// Gets the configuration for the foundation API feature.
		/// </summary>
		internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

		/// <summary>
		/// Gets the general configuration for the system.
		/// </summary>
		internal GeneralConfiguration General {get; private set;}

		/// <summary>
		/// Gets the configuration for the UCMA adaptor.
		/// </summary>
		internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

		/// <summary>
		/// Gets the configuration for the Mindalign adaptor.
		/// </summary>
		internal MindAlignAdaptorConfiguration MindAlignAdaptor { get; private set; }

		/// <summary>
		/// Gets the configuration for the mobile chat feature.
		/// </summary>
		internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

		/// <summary>
		/// Gets the configuration for the share point feature.
		/// </summary>
		internal SharePointFeatureConfiguration SharePointFeature { get; private set; }

		/// <summary>
		/// Gets the configuration for the web client feature.
		/// </summary>
		internal WebClientFeatureConfiguration WebClientFeature { get; private set; }
		#endregion
		#endregion
	}
}
