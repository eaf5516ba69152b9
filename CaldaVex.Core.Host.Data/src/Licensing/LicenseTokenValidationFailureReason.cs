/*
 * Why a license token was rejected: signature, properties, validity window or format.
 */
namespace CaldaVex.Core.Host.Data.Licensing
{
  public enum LicenseTokenValidationFailureReason
  {
		InvalidSignature,

		InvalidTokenProperties,

		InvalidLicenseProperties,

		NotYetValid,

		Expired,

		NoExpiration,

		InvalidToken,
  }
}
