/*
 * Reduces a LicenseCollection to one EffectiveLicensedCapacity value.
 */
namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface IEffectiveLicensedCapacityCalculator
  {
		EffectiveLicensedCapacity GetEffectiveLicensedCapacity(LicenseCollection licenseCollection);
  }
}
