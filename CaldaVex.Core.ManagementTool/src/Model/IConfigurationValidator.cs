using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Provides the ability to validate the top-level <see cref="IConfiguration" />
	/// </summary>
	internal interface IConfigurationValidator
	{
		/// <summary>
		///     Validates the <see cref="IConfiguration" />
		/// </summary>
		/// <param name="configuration">the configuration to validate</param>
		/// <returns>the collection of failed validations</returns>
		IEnumerable<IValidationError> Validate(IReadOnlyConfiguration configuration);
	}
}
