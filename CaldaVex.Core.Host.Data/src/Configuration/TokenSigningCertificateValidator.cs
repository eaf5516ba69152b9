/*
 * Validates token signing certificates. The certificate must have a private key, a key length of
 * at least 2048, and must not have expired.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents a validator of token signing certificates.
    /// </summary>
    public sealed class TokenSigningCertificateValidator
        : DataValidator<ICertificate, CertificateValidationErrorCode>
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="TokenSigningCertificateValidator"/> class.
        /// </summary>
        public TokenSigningCertificateValidator()
            : base(GetValidationRules())
        {
        }

        /// <summary>
        /// This is an iterator method, so the rule instances are created when the base class
        /// enumerates the sequence. They are created again on every enumeration, not once per
        /// validator.
        /// </summary>
        private static IEnumerable<IValidationRule<ICertificate, CertificateValidationErrorCode>> GetValidationRules()
        {
            yield return new CertificateMustHavePrivateKeyValidationRule();
            // 2048 falls within the range the rule's constructor accepts, which is 1 to
            // Int32.MaxValue.
            yield return new CertificateKeyLengthMustBeGreaterThanMinimumValueValidationRule(2048);
            yield return new CertificateMustNotBeExpiredValidationRule(new TimestampProvider());
        }
    }
}
