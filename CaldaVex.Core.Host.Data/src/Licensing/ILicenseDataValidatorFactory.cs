/*
 * Builds a validator over LicenseCollection that reports LicenseValidationErrorCode values, from
 * caller-supplied rules with the same type arguments.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface ILicenseDataValidatorFactory
  {
	  IDataValidator<LicenseCollection, LicenseValidationErrorCode> CreateLicenseDataValidator(IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> validationRules);
  }
}
