namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that a log file path must be supplied.
    /// </summary>
    internal sealed class LogFilePathMustBeSuppliedValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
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
            // Evaluated lazily; the null check fires on first enumeration, not on the call.
            AssertionHelper.NotNull(data, "data");

            // A null, empty or whitespace-only path all fail. Unlike the licence token check,
            // blanks are treated as missing here.
            if (string.IsNullOrWhiteSpace(data.LogFileLocation))
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.LogFilePathNotSpecified, "The path for the log file is not specified.");
            }
        }
    }
}
