using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Validates configurations of <see cref="IReadOnlyFoundationApiManagementConfiguration"/>.
	/// </summary>
	internal sealed class FoundationApiManagementConfigurationValidator
		: DataValidator<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FoundationApiManagementConfigurationValidator"/> class.
		/// </summary>
		public FoundationApiManagementConfigurationValidator() : base(GetValidators())
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Rules are yielded lazily in the order the user sees their errors.
		/// </summary>
		private static IEnumerable<IValidationRule<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode>> GetValidators ()
		{
			/*
			 * The order of these rules is NOT to be changed unless the order the user sees the validation rules is
			 * intended to be changed.
			 */

			yield return new FoundationApiServiceCertificateMustBeSuppliedValidationRule();
		}

		#endregion Methods
	}
}
