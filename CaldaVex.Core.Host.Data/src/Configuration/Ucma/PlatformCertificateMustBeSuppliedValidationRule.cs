/*
 * Requires a certificate thumbprint unless auto-provisioning is on or UseUntrustedConnection is
 * set. At most one error is yielded.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class PlatformCertificateMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // All three conditions must hold. Auto-provisioning off, untrusted connection off and
            // an empty thumbprint yields the error; turning either flag on suppresses it.
            if (!data.IsAutoProvisioningEnabled && !data.UseUntrustedConnection && string.IsNullOrWhiteSpace(data.CertificateThumbprint))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.PlatformCertificateNotSupplied, "The Lync/Skype for Business platform certificate is not specified.");
        }
    }
}
