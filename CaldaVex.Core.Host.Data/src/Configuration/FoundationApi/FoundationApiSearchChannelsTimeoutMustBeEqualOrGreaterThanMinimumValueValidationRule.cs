namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the Foundation API search channels timeout duration must be equal or greater than the minimum value allowed.
    /// </summary>
    internal sealed class FoundationApiSearchChannelsTimeoutMustBeEqualOrGreaterThanMinimumValueValidationRule : IValidationRule<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode>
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
        public IEnumerable<ValidationError<FoundationApiValidationErrorCode>> Validate(IReadOnlyFoundationApiModuleConfiguration data)
        {
            AssertionHelper.NotNull(data, "data");

            // The bound is inclusive: exactly 10 seconds passes, while 9.999 seconds or a default
            // zero TimeSpan fails.
            if (data.SearchChannelsTimeout < TimeSpan.FromSeconds(10d))
            {
                yield return new ValidationError<FoundationApiValidationErrorCode>(FoundationApiValidationErrorCode.SearchChannelsTimeoutInvalid, "The Foundation API search channels timeout is less than the minimum value of 10 seconds.");
            }
        }
    }
}
