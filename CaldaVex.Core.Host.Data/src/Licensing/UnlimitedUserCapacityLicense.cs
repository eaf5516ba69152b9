using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license for an unlimited number of users.
  /// </summary>
  public class UnlimitedUserCapacityLicense : IUnlimitedCapacityLicense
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
      // Every instance stands for the same license, so the type alone decides equality. The class
      // is not sealed, so instances of a derived type also compare equal.
      return other is UnlimitedUserCapacityLicense;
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
      // A non-license object becomes null, and the type test on null gives false.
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
      // All instances are equal, so they must share one fixed hash code. Any constant works, but
      // it must not depend on instance state.
      return 776156523;
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return "[Unlimited User Capacity License]";
    }
  }
}
