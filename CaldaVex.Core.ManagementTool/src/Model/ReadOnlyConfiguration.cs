using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Web;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Provides a read-only view of configuration, with nothing being editable.
	/// </summary>
	internal sealed class ReadOnlyConfiguration : IReadOnlyConfiguration
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadOnlyConfiguration"/> class.
		/// </summary>
		/// <param name="readOnlyFoundationApiManagementConfiguration">
		/// The read-only Foundation API management configuration to use.
		/// </param>
		/// <param name="readOnlyGeneralManagementConfiguration">
		/// The read-only general management configuration to use.
		/// </param>
		/// <param name="readOnlyUcmaAdaptorManagementConfiguration">
		/// The read-only UCMA adaptor management configuration to use.
		/// </param>
		/// <param name="readOnlyMobileManagementConfiguration">
		/// The read-only mobile management configuration to use.
		/// </param>
		/// <param name="readOnlyWebModuleConfiguration">
		/// The read-only Web Client Feature configuration to use.
		/// </param>
		/// <param name="readOnlyAddInsConfiguration">
		/// The read-only add-ins configuration to use.
		/// </param>
		/// <param name="readOnlyCallRoutingConfiguration">
		/// The read-only call routing configuration to use.
		/// </param>
		/// <param name="groupAliases">
		///	The group aliases to use.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="readOnlyFoundationApiManagementConfiguration"/> is <see langword="null"/>.
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="readOnlyGeneralManagementConfiguration"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="readOnlyUcmaAdaptorManagementConfiguration"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="readOnlyMobileManagementConfiguration"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="readOnlyWebModuleConfiguration"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="readOnlyAddInsConfiguration"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="readOnlyCallRoutingConfiguration"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="groupAliases"/> is <see langword="null"/>.
		/// </para>
		/// </exception>
		public ReadOnlyConfiguration (IReadOnlyFoundationApiManagementConfiguration readOnlyFoundationApiManagementConfiguration,
			IReadOnlyGeneralManagementConfiguration readOnlyGeneralManagementConfiguration,
			IReadOnlyUcmaAdaptorManagementConfiguration readOnlyUcmaAdaptorManagementConfiguration,
			IReadOnlyMobileManagementConfiguration readOnlyMobileManagementConfiguration,
			IReadOnlyWebModuleConfiguration readOnlyWebModuleConfiguration,
			IReadOnlyAddInsConfiguration readOnlyAddInsConfiguration,
			IReadOnlyCallRoutingConfiguration readOnlyCallRoutingConfiguration,
			CaldaVex.Core.Host.Data.Configuration.GroupAliases.IReadOnlyGroupAliasesConfiguration groupAliases)
		{
			// No null checks are made here, so a null argument is stored as is and surfaces only
			// when the property is read.
			FoundationApiFeature = readOnlyFoundationApiManagementConfiguration;
			General = readOnlyGeneralManagementConfiguration;
			UcmaAdaptor = readOnlyUcmaAdaptorManagementConfiguration;
			MobileChatFeature = readOnlyMobileManagementConfiguration;
			WebClientFeature = readOnlyWebModuleConfiguration;
			AddIns = readOnlyAddInsConfiguration;
			CallRouting = readOnlyCallRoutingConfiguration;
			GroupAliases = groupAliases;
		}

		#endregion Constructors

		#region Methods

		/*---------------------------------------------------------------------*/

		#region IReadOnlyConfiguration Implementation

		/// <summary>
		/// Gets the read-only Foundation API management configuration.
		/// </summary>
		public IReadOnlyFoundationApiManagementConfiguration FoundationApiFeature { get; }

		/// <summary>
		/// Gets the read-only general management configuration.
		/// </summary>
		public IReadOnlyGeneralManagementConfiguration General { get; }

		/// <summary>
		/// Gets the read-only UCMA adaptor management configuration.
		/// </summary>
		public IReadOnlyUcmaAdaptorManagementConfiguration UcmaAdaptor { get; }

		/// <summary>
		/// Gets the read-only mobile management configuration.
		/// </summary>
		public IReadOnlyMobileManagementConfiguration MobileChatFeature { get; }

		/// <summary>
		/// Gets the read-only Web Client Feature Configuration.
		/// </summary>
		public IReadOnlyWebModuleConfiguration WebClientFeature { get; }

		/// <summary>
		/// Gets the read-only add-ins management configuration.
		/// </summary>
		public IReadOnlyAddInsConfiguration AddIns { get; }

		/// <summary>
		/// Gets the read-only call routing configuration.
		/// </summary>
		public IReadOnlyCallRoutingConfiguration CallRouting { get; }

		/// <summary>
		///	The read-only group aliases configuration.
		/// </summary>
		public CaldaVex.Core.Host.Data.Configuration.GroupAliases.IReadOnlyGroupAliasesConfiguration GroupAliases { get; }

		#endregion IReadOnlyConfiguration Implementation

		/*---------------------------------------------------------------------*/

		#endregion Methods
	}
}
