/*
 * Declares a factory for a validator that checks the server's SSL certificate.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration
{
	public interface IServerSslCertificateValidatorFactory
	{
		IDataValidator<ICertificate, CertificateValidationErrorCode> CreateServerSslCertificateValidator();
	}
}
