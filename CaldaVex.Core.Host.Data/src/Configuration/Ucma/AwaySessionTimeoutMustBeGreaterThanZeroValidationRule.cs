namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the away session timeout UCMA configuration must be greater than zero.
    /// </summary>
    internal sealed class AwaySessionTimeoutMustBeGreaterThanZeroValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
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
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate(IReadOnlyUcmaAdaptorConfiguration data)
        {
            AssertionHelper.NotNull(data, "data");

            // Zero and negative timeouts fail; any positive span, even one tick, passes.
            if (data.AwaySessionTimeout <= TimeSpan.FromSeconds(0))
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.InvalidAwaySessionTimeout, "The Away session timeout is not greater than zero.");
            }
        }
    }
}
