using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Licensing
{
    /// <summary>
    /// An implementation of <see cref="ILicenseDataValidatorFactory"/> that
    /// creates <see cref="DataValidator{TDataType,TErrorCode}"/> instances for <see cref="LicenseCollection"/> data.
    /// </summary>
    public sealed class LicenseDataValidatorFactory : ILicenseDataValidatorFactory
    {
        #region Public Methods

        /// <summary>
        /// <see cref="ILicenseDataValidatorFactory.CreateLicenseDataValidator"/>
        /// </summary>
        public IDataValidator<LicenseCollection, LicenseValidationErrorCode> CreateLicenseDataValidator(IEnumerable<IValidationRule<LicenseCollection, LicenseValidationErrorCode>> validationRules)
        {
            // The rule set must not be null; an empty set is allowed.
            AssertionHelper.NotNull(validationRules, "validationRules");
            return new DataValidator<LicenseCollection, LicenseValidationErrorCode>(validationRules);
        }

        #endregion
    }
}
