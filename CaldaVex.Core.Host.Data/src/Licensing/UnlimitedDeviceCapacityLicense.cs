using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license for an unlimited number of devices.
  /// </summary>
  public sealed class UnlimitedDeviceCapacityLicense : IUnlimitedCapacityLicense
  {
    /// <summary>
    /// Determines whether the specified <see cref="ILicense" />, is equal to this instance.
    /// </summary>
    /// <param name="other">The <see cref="ILicense" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="ILicense" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(ILicense other)
    {
      // Only the type is compared, so all unlimited device licenses are equal to each other.
      return other is UnlimitedDeviceCapacityLicense;
    }

    /// <summary>
    /// Determines whether the specified <see cref="object" />, is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      // A non-license object becomes null, so the comparison returns false.
      return this.Equals(obj as ILicense);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      // A fixed hash code, in line with the type-only equality.
      return 727595322;
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Fixed text, because the license carries no data.
      return "[Unlimited Device Capacity License]";
    }
  }
}
