using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license holder metadata.
  /// </summary>
  public sealed class LicenseHolderMetadata : ILicenseMetadata
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseHolderMetadata"/> class.
    /// </summary>
    /// <param name="licenseHolderName">The license holder name.</param>
    public LicenseHolderMetadata(string licenseHolderName)
    {
      // Null and empty names are both rejected, so equality and hashing never see a null name.
      AssertionHelper.NotNullOrEmpty(licenseHolderName, "licenseHolderName");

      this.LicenseHolderName = licenseHolderName;
    }

    /// <summary>
    /// Gets the license holder name.
    /// </summary>
    /// <value>The license holder name.</value>
    public string LicenseHolderName { get; }

    /// <summary>
    /// Determines whether the specified license metadata is equal to the current object.
    /// </summary>
    /// <param name="other">The license metadata to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified license metadata is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(ILicenseMetadata other)
    {
      LicenseHolderMetadata otherLicenseHolder = other as LicenseHolderMetadata;
      // The comparison is ordinal and case-sensitive, so names that differ only in case are
      // different holders.
      return otherLicenseHolder != null && this.LicenseHolderName.Equals(otherLicenseHolder.LicenseHolderName, StringComparison.Ordinal);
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
      // A non-metadata object becomes null, which the method above treats as not equal.
      return this.Equals(obj as ILicenseMetadata);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
    public override int GetHashCode()
    {
      // Uses the same name as Equals, so equal holders always hash the same.
      return this.LicenseHolderName.GetHashCode();
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return "[License Holder Metadata: Name='" + this.LicenseHolderName + "']";
    }
  }
}
