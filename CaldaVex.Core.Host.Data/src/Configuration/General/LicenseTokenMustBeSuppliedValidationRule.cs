namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Presents a validation rule defining that the license token property must be supplied.
    /// </summary>
    internal sealed class LicenseTokenMustBeSuppliedValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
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

            // Only null or empty fails. A whitespace-only token such as " " passes, unlike the log
            // path and super user checks.
            if (string.IsNullOrEmpty(data.LicenseToken))
            {
                // Built eagerly, not as an iterator, so the null assertion above throws at call
                // time.
                return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.LicenseTokenNotSpecified, "The license token is not specified.").ToEnumerable();
            }

            return Enumerable.Empty<ValidationError<GeneralValidationErrorCode>>();
        }
    }
}
