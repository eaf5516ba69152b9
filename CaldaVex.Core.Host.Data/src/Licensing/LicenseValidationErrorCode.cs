/*
 * License check failures: a missing module license, or no device or user capacity.
 */
namespace CaldaVex.Core.Host.Data.Licensing
{
  public enum LicenseValidationErrorCode
  {
		NoApiModuleLicense,

		NoMobileModuleLicense,

		NoWebModuleLicense,

		NoDeviceCapacity,

		NoUserCapacity,
  }
}
