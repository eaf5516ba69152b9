namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the maximum concurrent uploads must be positive.
    /// </summary>
    internal sealed class MaximumConcurrentUploadsMustBePositiveValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
    {
        /// <summary>
        /// Validates the given <paramref name="data"/> for compliance.
        /// </summary>
        /// <param name="data"> The data under validation. </param>
        /// <returns>
        /// Returns an <see cref="IEnumerable{T}"/> containing the validation results.
        /// If the data is valid, the results will be empty.
        /// The validation may abort validation as soon as the first error is encountered or may continue to produce the full list of errors.
        /// </returns>
        public IEnumerable<ValidationError<GeneralValidationErrorCode>> Validate(IReadOnlyGeneralConfiguration data)
        {
            AssertionHelper.NotNull(data, "data");

            // Zero is allowed and means no limit; only negative values are rejected.
            if (data.MaximumConcurrentUploads < 0)
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.MaximumConcurrentUploadsLessThanZero, "The maximum concurrent uploads is less than zero.");
            }
        }
    }
}
