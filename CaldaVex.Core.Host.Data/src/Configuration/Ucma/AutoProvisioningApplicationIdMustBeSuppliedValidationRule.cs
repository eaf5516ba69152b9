/*
 * Requires an auto-provisioning application ID whenever auto-provisioning is enabled. With
 * auto-provisioning disabled, the ID is not checked and nothing is yielded.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class AutoProvisioningApplicationIdMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Validate is an iterator, so this null check runs when the sequence is first
            // enumerated, not when Validate is called.
            AssertionHelper.NotNull(data, nameof(data));

            if (!data.IsAutoProvisioningEnabled)
                yield break;

            // A null, empty or whitespace-only application ID yields the error.
            if (string.IsNullOrWhiteSpace(data.AutoProvisioningApplicationId))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.AutoprovisionApplicationIdNotSupplied, "The Lync/Skype for Business auto-provisioning application ID is not specified.");
        }
    }
}
