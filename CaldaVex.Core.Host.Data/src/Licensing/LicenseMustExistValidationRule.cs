using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Licensing
{
    /// <summary>
    /// A <see cref="IValidationRule{TValidatorData,TErrorCode}"/> that determines
    /// if there is a license within a license collection that is of the specified license type.
    /// </summary>
    /// <typeparam name="TLicense">The type of license to search for to validate.</typeparam>
    public sealed class LicenseMustExistValidationRule<TLicense> : IValidationRule<LicenseCollection, LicenseValidationErrorCode>
        where TLicense : ILicense
    {
        #region Fields

        private readonly LicenseValidationErrorCode licenseValidationErrorCode;

        #endregion

        /// <summary>
        /// The constructor of the <see cref="LicenseMustExistValidationRule{TLicense}" /> class.
        /// </summary>
        /// <param name="licenseValidationErrorCode">The <see cref="LicenseValidationErrorCode"/> to return to indicate the license does not exist.</param>
        public LicenseMustExistValidationRule(LicenseValidationErrorCode licenseValidationErrorCode)
        {
            this.licenseValidationErrorCode = licenseValidationErrorCode;
        }

        #region Public Methods

        /// <summary>
        /// <see cref="IValidationRule{TValidatorData,TErrorCode}.Validate"/>
        /// </summary>
        public IEnumerable<ValidationError<LicenseValidationErrorCode>> Validate(LicenseCollection data)
        {
            AssertionHelper.NotNull(data, "data");

            // Any license assignable to TLicense, including subclasses, satisfies the rule.
            if (data.Licenses.OfType<TLicense>().Any())
            {
                yield break;
            }

            // Exactly one error is produced when no matching license exists, carrying the code
            // supplied to the constructor.
            yield return new ValidationError<LicenseValidationErrorCode>(this.licenseValidationErrorCode, String.Format("The license collection does not contain a required license '{0}'.", typeof(TLicense)));
        }

        #endregion
    }
}
