namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the maximum story length must be greater than the maximum message length.
    /// </summary>
    internal sealed class MaximumStoryLengthMustBeGreaterThanMaximumMessageLengthValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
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
            // Throws on null rather than yielding an error. Because this is an iterator, the check
            // runs only when the result is first enumerated.
            AssertionHelper.NotNull(data, "data");

            // Rejects equal values as well as smaller ones, so a story limit of 500 with a message
            // limit of 500 fails. Both limits at zero ("no limit") also fail here, since 0 <= 0. A
            // story limit of zero with any positive message limit fails too.
            if (data.MaximumStoryLength <= data.MaximumMessageLength)
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.MaximumStoryLengthLessThanMaximumMessageLength, "The maximum story length is less then the maximum message length.");
            }
        }
    }
}
