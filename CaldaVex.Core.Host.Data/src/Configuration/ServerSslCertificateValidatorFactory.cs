/*
 * Builds the validator applied to server SSL certificates. The certificate must have a private key
 * and must not have expired. Unlike the token signing validator, no minimum key length is
 * enforced.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents a factory responsible for creating server SSL certificates validators.
    /// </summary>
    public sealed class ServerSslCertificateValidatorFactory
        : IServerSslCertificateValidatorFactory
    {
        /// <inheritdoc />
        public IDataValidator<ICertificate, CertificateValidationErrorCode>
            CreateServerSslCertificateValidator()
        {
            // Each call creates a new validator with a new TimestampProvider, which the expiry
            // rule uses as its source of the current time.
            return new DataValidator<ICertificate, CertificateValidationErrorCode>(
                EnumerableUtilities.CreateEnumerable<IValidationRule<ICertificate, CertificateValidationErrorCode>>(
                    new CertificateMustHavePrivateKeyValidationRule(),
                    new CertificateMustNotBeExpiredValidationRule(new TimestampProvider())));
        }
    }
}
