using CaldaVex.Core.Common;
using System;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The FCS configuration.
	/// </summary>
	internal sealed class ConfigurationBundle : ICloneable, IConfiguration
	{
		/// <summary>
		/// Constructs a new instance of the <see cref="ConfigurationBundle"/> class.
		/// </summary>
		/// <param name="foundationApiFeatureConfiguration">The Foundation API module configuration.</param>
		/// <param name="generalConfiguration">The general configuration for the service.</param>
		/// <param name="ucmaAdaptorConfiguration">The configuration of the UCMA adaptor.</param>
		/// <param name="mobileChatFeatureConfiguration">The mobile configuration for the service.</param>
		/// <param name="webClientFeatureConfiguration">The web client configuration for the service.</param>
		/// <param name="addInsConfiguration">The add-ins configuration for the service.</param>
		/// <param name="callRoutingConfiguration">The call routing configuration.</param>
		/// <param name="groupAliasesConfiguration">The group call aliases configuration.</param>
		public ConfigurationBundle
		(
			CloneableFoundationApiModuleConfiguration foundationApiFeatureConfiguration,
			CloneableGeneralConfiguration generalConfiguration,
			CloneableUcmaAdaptorConfiguration ucmaAdaptorConfiguration,
			CloneableMobileModuleConfiguration mobileChatFeatureConfiguration,
			CloneableWebModuleConfiguration webClientFeatureConfiguration,
			CloneableAddInsConfiguration addInsConfiguration,
			CloneableCallRoutingConfiguration callRoutingConfiguration,
			CloneableGroupAliasesConfiguration groupAliasesConfiguration
		)
		{
			// Nothing here checks for null. Clone dereferences the first six parts directly but
			// uses null-conditional calls for CallRouting and GroupAliases, so only those two may
			// be null when cloning.
			this.FoundationApiFeature = foundationApiFeatureConfiguration;
			this.General = generalConfiguration;
			UcmaAdaptor = ucmaAdaptorConfiguration;
			MobileChatFeature = mobileChatFeatureConfiguration;
			WebClientFeature = webClientFeatureConfiguration;
			AddIns = addInsConfiguration;
			CallRouting = callRoutingConfiguration;
			GroupAliases = groupAliasesConfiguration;
		}

		/// <summary>
		/// The Foundation API module configuration.
		/// </summary>
		public CloneableFoundationApiModuleConfiguration FoundationApiFeature { get; }

		/// <summary>
		/// The general configuration for the service.
		/// </summary>
		public CloneableGeneralConfiguration General { get; }

		/// <summary>
		/// The configuration of the UCMA adaptor for the FCS instance.
		/// </summary>
		public CloneableUcmaAdaptorConfiguration UcmaAdaptor { get; }

		/// <summary>
		/// The mobile configuration for the service.
		/// </summary>
		public CloneableMobileModuleConfiguration MobileChatFeature { get; }

		/// <summary>
		/// The web client configuration for the service.
		/// </summary>
		public CloneableWebModuleConfiguration WebClientFeature { get; }

		/// <summary>
		/// The add-ins configuration for the service.
		/// </summary>
		public CloneableAddInsConfiguration AddIns { get; }

		/// <summary>
		/// The call routing configuration.
		/// </summary>
		public CloneableCallRoutingConfiguration CallRouting { get; }

		/// <summary>
		/// The group call aliases configuration.
		/// </summary>
		public CloneableGroupAliasesConfiguration GroupAliases { get; }

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of the configuration.</returns>
		public object Clone()
		{
			// Each part is copied through its own Clone, so the copy shares no part objects with
			// this instance. How deep each part's copy goes depends on that part's Clone.
			return new ConfigurationBundle(
				(CloneableFoundationApiModuleConfiguration) this.FoundationApiFeature.Clone(),
				(CloneableGeneralConfiguration) this.General.Clone(),
				(CloneableUcmaAdaptorConfiguration) this.UcmaAdaptor.Clone(),
				(CloneableMobileModuleConfiguration) this.MobileChatFeature.Clone(),
				(CloneableWebModuleConfiguration) this.WebClientFeature.Clone(),
				(CloneableAddInsConfiguration) this.AddIns.Clone(),
				(CloneableCallRoutingConfiguration) this.CallRouting?.Clone(),
				(CloneableGroupAliasesConfiguration) this.GroupAliases?.Clone());
		}
	}
}
