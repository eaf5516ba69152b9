namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Common.Network;

    /// <summary>
    /// Represents a validation rule defining that the service port must  be valid.
    /// </summary>
    internal sealed class FoundationApiServicePortMustBeValidValidationRule : IValidationRule<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode>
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

            // Ensure the port is valid.
            if (!NetworkAddressHelper.IsPortValid(data.Port))
            {
                yield return new ValidationError<FoundationApiValidationErrorCode>(FoundationApiValidationErrorCode.ServicePortInvalid, "The Foundation API service port provided is not a valid port.");
            }
        }
    }
}
