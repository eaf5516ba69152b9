using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
    /// <summary>
    /// Defines a <see cref="IValidationRule{TData,TError}"/> implementation that validates that the
    /// supplied maximum upload file size is greater than zero.
    /// </summary>
    internal sealed class MaximumFileSizeForUploadsMustBeGreaterThanZeroValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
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

            // Zero is rejected as well as negatives. No upper bound is checked. The null check
            // runs only when the result is enumerated.
            if (data.MaximumUploadFileSizeInKb <= 0)
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.MaximumUploadFileSizeLessThanZero, "The maximum upload file size is zero or less. Please provide a number greater than zero.");
            }
        }
        #endregion
    }
}
