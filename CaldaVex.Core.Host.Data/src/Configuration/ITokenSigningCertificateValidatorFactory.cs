/*
 * Declares a factory for a validator that checks the token-signing certificate.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration
{
	public interface ITokenSigningCertificateValidatorFactory
	{
		IDataValidator<ICertificate, CertificateValidationErrorCode> CreateTokenSigningCertificateValidator();
	}
}
