namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Editable configuration made of cloneable sections, one per feature.
	/// </summary>
	internal interface IConfiguration
	{
		/// <summary>
		///     Gets the cloneable version of the Add-Ins configuration.
		/// </summary>
		CloneableAddInsConfiguration AddIns { get; }

		/// <summary>
		///     Gets the cloneable version of the Foundation configuration.
		/// </summary>
		CloneableFoundationApiModuleConfiguration FoundationApiFeature { get; }

		/// <summary>
		///     Gets the cloneable general configuration.
		/// </summary>
		CloneableGeneralConfiguration General { get; }

		/// <summary>
		///     Gets the cloneable mobile feature module configuration.
		/// </summary>
		CloneableMobileModuleConfiguration MobileChatFeature { get; }

		/// <summary>
		///     Gets the cloneable UCMA adaptor configuration.
		/// </summary>
		CloneableUcmaAdaptorConfiguration UcmaAdaptor { get; }

		/// <summary>
		///     Gets the cloneable web feature module configuration.
		/// </summary>
		CloneableWebModuleConfiguration WebClientFeature { get; }

		/// <summary>
		///     Gets the cloneable call routing configuration.
		/// </summary>
		CloneableCallRoutingConfiguration CallRouting { get; }

        /// <summary>
        ///     Gets the cloneable group aliases configuration.
        /// </summary>
        CloneableGroupAliasesConfiguration GroupAliases { get; }

	}
}
