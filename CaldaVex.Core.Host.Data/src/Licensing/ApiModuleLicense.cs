using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license to access the APIs.
  /// </summary>
  public sealed class ApiModuleLicense : ILicense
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
      // The license carries no data, so any ApiModuleLicense equals any other.
      return other is ApiModuleLicense;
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
      // An object that is not an ILicense becomes null here, which the type test rejects.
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
      // A fixed hash code matches the type-only equality above. Every instance hashes the same.
      return -2135198737;
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return "[Api Module License]";
    }
  }
}
