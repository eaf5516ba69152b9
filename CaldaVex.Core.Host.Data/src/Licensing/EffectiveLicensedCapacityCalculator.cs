using CaldaVex.Core.Common.Runtime;
using System.Linq;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents an effective licensed capacity calculator.
  /// </summary>
  /// <typeparam name="TUnlimitedCapacityLicense">The type of the unlimited capacity license.</typeparam>
  /// <typeparam name="TLimitedCapacityLicense">The type of the limited capacity license.</typeparam>
  public sealed class EffectiveLicensedCapacityCalculator<TUnlimitedCapacityLicense, TLimitedCapacityLicense>
    : IEffectiveLicensedCapacityCalculator
    where TUnlimitedCapacityLicense : IUnlimitedCapacityLicense
    where TLimitedCapacityLicense : ILimitedCapacityLicense
  {
    /// <summary>
    /// Gets the effective licensed capacity from the given license collection.
    /// </summary>
    /// <param name="licenseCollection">The license collection.</param>
    /// <returns>The effective licensed capacity.</returns>
    public EffectiveLicensedCapacity GetEffectiveLicensedCapacity(LicenseCollection licenseCollection)
    {
      AssertionHelper.NotNull(licenseCollection, "licenseCollection");

      // A single matching unlimited license overrides every limited one.
      if (licenseCollection.Licenses.OfType<TUnlimitedCapacityLicense>().Any())
      {
        return EffectiveLicensedCapacity.Unlimited;
      }

      // Limited capacities are added together. For example, licenses of 10 and 25 give 35. With no
      // limited licenses the sum is 0. An int sum above int.MaxValue throws OverflowException.
      return new EffectiveLicensedCapacity(licenseCollection.Licenses.OfType<TLimitedCapacityLicense>().Sum(license => license.LicensedCapacity));
    }
  }
}
