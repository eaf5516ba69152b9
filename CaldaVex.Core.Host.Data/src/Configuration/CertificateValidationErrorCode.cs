/*
 * Lists the errors a certificate validator can report for a certificate.
 */
namespace CaldaVex.Core.Host.Data.Configuration
{
	public enum CertificateValidationErrorCode
	{
		PrivateKeyMissing,
		InvalidKeyLength,
		Expired,
	}
}
