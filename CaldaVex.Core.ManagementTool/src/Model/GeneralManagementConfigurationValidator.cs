using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Validates configurations of <see cref="IReadOnlyGeneralManagementConfiguration"/>.
	/// </summary>
	internal sealed class GeneralManagementConfigurationValidator
		: DataValidator<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralManagementConfigurationValidator"/> class.
		/// </summary>
		public GeneralManagementConfigurationValidator() : base(GetValidators())
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// The order of yielded rules fixes the order in which the user sees errors, so the proxy
		/// address error appears before bypass list errors.
		/// </summary>
		private static IEnumerable<IValidationRule<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode>> GetValidators ()
		{
			/*
			 * The order of these rules is NOT to be changed unless the order the user sees the validation rules is
			 * intended to be changed.
			 */

			yield return new ProxyAddressMustBeSuppliedValidationRule();
			yield return new BypassHostListMustContainValidRegularExpressionsValidationRule();
		}

		#endregion Methods
	}
}
