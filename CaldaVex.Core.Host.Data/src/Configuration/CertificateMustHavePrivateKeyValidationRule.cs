/*
 * Checks that a certificate has a private key and reports one PrivateKeyMissing error when it does
 * not.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// A validation rule which validates that a certificate has a private key.
    /// </summary>
    internal sealed class CertificateMustHavePrivateKeyValidationRule
        : IValidationRule<ICertificate, CertificateValidationErrorCode>
    {
        /// <inheritdoc />
        public IEnumerable<ValidationError<CertificateValidationErrorCode>> Validate(ICertificate data)
        {
            // Validate is an iterator, so this null check runs only when the caller starts
            // enumerating the result, not when Validate is called.
            AssertionHelper.NotNull(data, nameof(data));

            if (!CertificateValidationUtilities.HasPrivateKey(data))
            {
                // At most one error is produced; a certificate with a private key yields an empty
                // sequence.
                yield return new ValidationError<CertificateValidationErrorCode>(
                    CertificateValidationErrorCode.PrivateKeyMissing,
                    "The certificate does not have a private key.");
            }
        }
    }
}
