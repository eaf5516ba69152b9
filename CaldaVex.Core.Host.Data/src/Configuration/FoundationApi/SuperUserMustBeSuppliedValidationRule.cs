namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the super user must be supplied.
    /// </summary>
    internal sealed class SuperUserMustBeSuppliedValidationRule : IValidationRule<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode>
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

            // Null, empty or whitespace-only super user names all fail.
            if (string.IsNullOrWhiteSpace(data.SuperUser))
            {
                yield return new ValidationError<FoundationApiValidationErrorCode>(FoundationApiValidationErrorCode.SuperUserNotSupplied, "The Foundation API service super user is not specified.");
            }
        }
    }
}
