/*
 * Requires the local server hostname when auto-provisioning is off. With auto-provisioning on, a
 * blank hostname is accepted.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class LocalServerFqdnMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // Worked cases: auto-provisioning off with a hostname of "  " yields the error, while
            // auto-provisioning on with the same hostname yields nothing.
            if (!data.IsAutoProvisioningEnabled && string.IsNullOrWhiteSpace(data.LocalServerHostname))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.LocalServerHostnameNotSupplied, "The Lync/Skype for Business local server FQDN is not specified.");
        }
    }
}
