namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that optional modalities should be only be specified when instant messaging and group chat are both enabled.
    /// </summary>
    internal sealed class OptionalModalitiesShouldBeAllowedOnlyWhenBothModalitiesEnabledValidationRule : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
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
            // This rule is only registered by the validator when the supported modalities include
            // both flags and the policy supports modality selection.
            AssertionHelper.NotNull(data, "data");

            // HasFlag with the combined value is true only when both bits are set. So
            // InstantMessaging alone or GroupChat alone still counts as "not both", and any
            // optional modality then fails.
            if (!data.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat) &&
                data.OptionalModalities != UserConfigurableModalities.None)
            {
                yield return new ValidationError<GeneralValidationErrorCode>(GeneralValidationErrorCode.OptionalModalitiesAllowedOnlyWhenBothModalitiesSupported, "Optional modalities are only allowed when both modalities are supported.");
            }
        }
    }
}
