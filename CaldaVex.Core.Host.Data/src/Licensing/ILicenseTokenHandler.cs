/*
 * Turns a license token string into a LicenseCollection.
 */
namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface ILicenseTokenHandler
  {
		LicenseCollection ValidateLicenseToken(string licenseToken);
  }
}
