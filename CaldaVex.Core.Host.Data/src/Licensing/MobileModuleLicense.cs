using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license to access the mobile application.
  /// </summary>
  public sealed class MobileModuleLicense : ILicense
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
      // The license carries no data, so the type alone decides equality.
      return other is MobileModuleLicense;
    }

    /// <summary>
    /// Determines whether the specified <see cref="object" />, is equal to this instance.
    /// </summary>
    /// <param name="obj">The other object.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      // Any non-license object becomes null, and the type test rejects it.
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
      // A fixed hash code, because all instances are equal.
      return -2101806921;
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
      return "[Mobile Module License]";
    }
  }
}
