using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license for a limited number of devices.
  /// </summary>
  public sealed class LimitedDeviceCapacityLicense : BaseLimitedCapacityLicense
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LimitedDeviceCapacityLicense"/> class.
    /// </summary>
    /// <param name="licensedCapacity">The licensed capacity.</param>
    public LimitedDeviceCapacityLicense(int licensedCapacity)
      : base(licensedCapacity)
    {
    }

    /// <summary>
    /// Determines whether the specified <see cref="ILicense" />, is equal to this instance.
    /// </summary>
    /// <param name="other">The <see cref="ILicense" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="ILicense" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(ILicense other)
    {
      // The type check stops a user license with the same capacity from comparing equal to this
      // one.
      return other is LimitedDeviceCapacityLicense && base.Equals(other);
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // The capacity is included so logs tell device limits apart.
      return string.Format("[Limited Device Capacity License: LicensedCapacity='{0}']", this.LicensedCapacity);
    }
  }
}
