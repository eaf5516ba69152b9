namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validator for the Foundation API configuration.
    /// </summary>
    public sealed class FoundationApiModuleConfigurationValidator : DataValidator<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FoundationApiModuleConfigurationValidator"/> class.
        /// </summary>
        public FoundationApiModuleConfigurationValidator()
            : base(GetValidationRules())
        {
        }

        /// <summary>
        /// Gets the validation rules for the Foundation API Configuration.
        /// </summary>
        /// <returns> Returns the validation rules for the Foundation API Configuration. </returns>
        private static IEnumerable<IValidationRule<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode>> GetValidationRules()
        {
            // Rules are yielded in this order, so errors are reported port first, then super user,
            // then timeout.
            yield return new FoundationApiServicePortMustBeValidValidationRule();
            yield return new SuperUserMustBeSuppliedValidationRule();
            yield return new FoundationApiSearchChannelsTimeoutMustBeEqualOrGreaterThanMinimumValueValidationRule();
        }
    }
}
