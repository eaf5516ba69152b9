using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Represents an update to a configuration consisting of an old and new configuration, a summary of the changes
	/// and an ordered collection of management operations to perform.
	/// </summary>
	internal sealed class ConfigurationUpdate
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationUpdate"/> class.
		/// </summary>
		/// <param name="oldConfiguration">
		/// The old configuration.
		/// </param>
		/// <param name="newConfiguration">
		/// The new configuration.
		/// </param>
		/// <param name="configurationUpdateSummary">
		/// The broad summary of the changes that will result from applying the management operations.
		/// </param>
		/// <param name="managementOperations">
		/// The ordered collection of management operations to apply.
		/// </param>
		/// <param name="validationWarnings">
		///	The non-critical validation warnings.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="newConfiguration"/> is <see langword="null"/>.
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="configurationUpdateSummary"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="managementOperations"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="validationWarnings"/> is <see langword="null"/>.
		/// </para>
		/// </exception>
		public ConfigurationUpdate (ConfigurationBundle oldConfiguration, ConfigurationBundle newConfiguration,
			ConfigurationUpdateSummary configurationUpdateSummary, Queue<IManagementOperation> managementOperations,
			IEnumerable<IValidationError> validationWarnings)
		{
			// The old configuration is deliberately not checked, since it may be null when the
			// store's state is unknown.
			AssertionHelper.NotNull(newConfiguration, nameof(newConfiguration));
			AssertionHelper.NotNull(configurationUpdateSummary, nameof(configurationUpdateSummary));
			AssertionHelper.NotNull(managementOperations, nameof(managementOperations));
			AssertionHelper.NotNull(validationWarnings, "validationWarnings");

			OldConfiguration = oldConfiguration;
			NewConfiguration = newConfiguration;
			ConfigurationUpdateSummary = configurationUpdateSummary;
			// The queue is stored, not copied, so dequeuing through this property consumes the
			// caller's queue and the operations run in enqueue order.
			ManagementOperations = managementOperations;
			ValidationWarnings = validationWarnings;
		}

		#endregion Constructors

		#region Properties

		/*---------------------------------------------------------------------*/

		#region ConfigurationUpdate Implementation

		/// <summary>
		/// Gets the old configuration.
		/// </summary>
		/// <remarks>
		/// May be <see langword="null"/> if the state of the configuration store is unknown whilst a final installation
		/// is unknown, which can occur during remote management due to an inability to determine the server side store
		/// location.
		/// </remarks>
		public ConfigurationBundle OldConfiguration { get; }

		/// <summary>
		/// Gets the new configuration.
		/// </summary>
		public ConfigurationBundle NewConfiguration { get; }

		/// <summary>
		/// Gets the broad summary of the changes that will result from applying the management operations.
		/// </summary>
		public ConfigurationUpdateSummary ConfigurationUpdateSummary { get; }

		/// <summary>
		/// Gets the ordered collection of management operations to apply.
		/// </summary>
		public Queue<IManagementOperation> ManagementOperations { get; }

		/// <summary>
		///	Gets the non-critical validation warnings.
		/// </summary>
		public IEnumerable<IValidationError> ValidationWarnings { get; }

		#endregion ConfigurationUpdate Implementation

		/*---------------------------------------------------------------------*/

		#endregion Properties
	}
}
