using System.Collections.Generic;

using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
    /// <summary>
    /// Defines a <see cref="IValidationRule{TData,TError}"/> implementation that validates that the
    /// supplied information service port is a valid port number.
    /// </summary>
    internal sealed class InformationServicePortMustBeValidPortValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
    {
        #region IValidationRule<IReadOnlyGeneralConfiguration,GeneralValidationErrorCode> implementation

        /// <summary>
        /// Validates the specified data against this rule.
        /// </summary>
        /// <param name="data">The data to validate.</param>
        /// <returns>
        /// A collection of validation errors.
        /// </returns>
        public IEnumerable<ValidationError<GeneralValidationErrorCode>> Validate(IReadOnlyGeneralConfiguration data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // The valid range is whatever NetworkAddressHelper.IsPortValid accepts. The rule
            // yields at most one error. The null check runs only on enumeration.
            if (!NetworkAddressHelper.IsPortValid(data.InfoServicePort))
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.InformationServicePortNotValid, "The Information Service Port is not valid.");
            }
        }
        #endregion
    }
}
