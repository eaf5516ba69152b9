using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents a factory responsible for creating token signing certificates validators.
    /// </summary>
    public sealed class TokenSigningCertificateValidatorFactory
        : ITokenSigningCertificateValidatorFactory
    {
        /// <inheritdoc />
        public IDataValidator<ICertificate, CertificateValidationErrorCode> CreateTokenSigningCertificateValidator()
        {
            // Each call returns a new validator with its own rule instances and clock.
            return new TokenSigningCertificateValidator();
        }
    }
}
