namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the active directory search filter template must be specified.
    /// </summary>
    internal sealed class ActiveDirectorySearchFilterTemplateMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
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
            // There is no null check on data, so null throws NullReferenceException on
            // enumeration.
            if (string.IsNullOrWhiteSpace(data.ActiveDirectorySearchFilterTemplate))
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateNotSpecified, "The Active Directory search filter template is not specified.");
                // Stops after the missing-template error, so a blank template never reaches the
                // validity check and yields only one error.
                yield break;
            }

            if (!LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate(data.ActiveDirectorySearchFilterTemplate))
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateInvalid, "The Active Directory search filter template is not valid.");
            }
        }
    }
}
