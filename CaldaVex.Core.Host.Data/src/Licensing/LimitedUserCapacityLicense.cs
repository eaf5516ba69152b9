using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license for a limited number of users.
  /// </summary>
  public sealed class LimitedUserCapacityLicense : BaseLimitedCapacityLicense
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LimitedUserCapacityLicense"/> class.
    /// </summary>
    /// <param name="licensedCapacity">The licensed capacity.</param>
    public LimitedUserCapacityLicense(int licensedCapacity)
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
      // The type check stops a device license with the same capacity from comparing equal. The
      // base class then compares the capacity.
      return other is LimitedUserCapacityLicense && base.Equals(other);
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Gives the capacity in the text so logged license collections show each limit.
      return string.Format("[Limited User Capacity License: LicensedCapacity='{0}']", this.LicensedCapacity);
    }
  }
}
