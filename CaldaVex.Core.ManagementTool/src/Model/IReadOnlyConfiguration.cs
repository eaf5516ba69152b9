using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Web;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Describes the interface a readonly configuration model is expected to expose.
	/// </summary>
	internal interface IReadOnlyConfiguration
	{
		/// <summary>
		///     Gets the Foundation API module configuration.
		/// </summary>
		IReadOnlyFoundationApiManagementConfiguration FoundationApiFeature { get; }

		/// <summary>
		///     Gets the general configuration.
		/// </summary>
		IReadOnlyGeneralManagementConfiguration General { get; }

		/// <summary>
		///     Gets the UCMA UCMA configuration.
		/// </summary>
		IReadOnlyUcmaAdaptorManagementConfiguration UcmaAdaptor { get; }

		/// <summary>
		///     Gets the mobile feature module configuration.
		/// </summary>
		IReadOnlyMobileManagementConfiguration MobileChatFeature { get; }

		/// <summary>
		///     Gets the web feature module configuration.
		/// </summary>
		IReadOnlyWebModuleConfiguration WebClientFeature { get; }

		/// <summary>
		///     Gets the Add-Ins configuration.
		/// </summary>
		IReadOnlyAddInsConfiguration AddIns { get; }

		/// <summary>
		///     Gets the call routing configuration.
		/// </summary>
		IReadOnlyCallRoutingConfiguration CallRouting { get; }

	    /// <summary>
	    ///     Gets the group aliases configuration.
	    /// </summary>
	    IReadOnlyGroupAliasesConfiguration GroupAliases { get; }
	}
}
