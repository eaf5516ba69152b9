using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
    /// <summary>
    /// Defines a <see cref="IValidationRule{TData,TError}"/> implementation that validates that the
    /// supplied maximum message length is greater than zero.
    /// </summary>
    internal sealed class MaximumMessageLengthMustBeGreaterThanZeroValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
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

            // Zero is rejected as well as negatives, and there is no upper bound. The rule yields
            // at most one error, and the null check runs on enumeration.
            if (data.MaximumMessageLength <= 0)
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.MaximumMessageLengthLessThanZero, "The maximum message length is zero or less.");
            }
        }
        #endregion
    }
}
