using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// A validation rule which ensures that the admin configurable modalities configuration property
    /// contains at least the instant messaging or group chat modality.
    /// </summary>
    internal sealed class AdminConfigurableModalitiesShouldContainAtLeastInstantMessagingOrGroupChatValidationRule
        : IValidationRule<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
    {
        /// <inheritdoc />
        public IEnumerable<ValidationError<GeneralValidationErrorCode>> Validate(IReadOnlyGeneralConfiguration data)
        {
            // Passes if either flag is set; both may be set. A value with neither flag, including
            // zero, fails. This method is an iterator with no null check, so a null argument
            // throws only when the result is enumerated.
            if (!(data.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging)
                || data.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.GroupChat)))
            {
                // The message and code say "at least one modality", but only instant messaging and
                // group chat count toward it.
                yield return new ValidationError<GeneralValidationErrorCode>(
                    GeneralValidationErrorCode.AtLeastOneModalityMustBeEnabled,
                    "At least one modality must be enabled.");
            }
        }
    }
}
