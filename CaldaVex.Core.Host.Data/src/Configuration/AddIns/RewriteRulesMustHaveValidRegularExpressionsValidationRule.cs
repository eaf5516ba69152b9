namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that rewrite rules must have valid regular expressions.
    /// </summary>
    internal sealed class RewriteRulesMustHaveValidRegularExpressionsValidationRule : IValidationRule<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode>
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
        public IEnumerable<ValidationError<AddInsValidationErrorCode>> Validate(IReadOnlyAddInsConfiguration data)
        {
            AssertionHelper.NotNull(data, "data");

            // When add-ins are disabled, the rules are not inspected at all, so even a null
            // dictionary passes.
            if (!data.AreAddInsEnabled)
            {
                return Enumerable.Empty<ValidationError<AddInsValidationErrorCode>>();
            }

            var validationErrors = new List<ValidationError<AddInsValidationErrorCode>>();

            // When enabled, a null AddInRewriteRules throws NullReferenceException here. An empty
            // dictionary produces no errors.
            foreach (var regexKey in data.AddInRewriteRules.Keys)
            {
                try
                {
                    // The Regex is built only to test that the pattern parses and is then
                    // discarded. A bad pattern throws ArgumentException, which is collected as an
                    // error, so every bad key is reported rather than only the first.
                    new Regex(regexKey);
                }
                catch (ArgumentException ex)
                {
                    validationErrors.Add(new ValidationError<AddInsValidationErrorCode>(AddInsValidationErrorCode.RewriteRuleRegularExpressionNotValid, $"Add-in regular expression '{regexKey}' is invalid due to '{ex.Message}'"));
                }
            }

            // Values are checked separately from keys. An error for a blank template does not name
            // its key, so two blank values give two identical messages.
            foreach (var value in data.AddInRewriteRules.Values)
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    validationErrors.Add(new ValidationError<AddInsValidationErrorCode>(AddInsValidationErrorCode.RewriteRuleTemplateNotValid, "Add-in template is not specified."));
                }
            }

            // Errors are collected eagerly into a list, so key errors always come before template
            // errors.
            return validationErrors;
        }
    }
}
