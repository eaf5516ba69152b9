namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validator for the add-ins configuration.
    /// </summary>
    public sealed class AddInsConfigurationValidator : DataValidator<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddInsConfigurationValidator"/> class.
        /// </summary>
        public AddInsConfigurationValidator()
            : base(GetValidationRules())
        {
        }

        /// <summary>
        /// Gets the validation rules for the add-ins configuration.
        /// </summary>
        /// <returns> Returns the validation rules for the add-ins configuration. </returns>
        private static IEnumerable<IValidationRule<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode>> GetValidationRules()
        {
            // Currently the only rule; with add-ins disabled it yields nothing.
            yield return new RewriteRulesMustHaveValidRegularExpressionsValidationRule();
        }
    }
}
