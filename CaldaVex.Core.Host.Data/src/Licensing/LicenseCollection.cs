using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a collection of licenses.
  /// </summary>
  public sealed class LicenseCollection : IEnumerable<ILicense>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseCollection" /> class.
    /// </summary>
    /// <param name="licenses">The licenses.</param>
    /// <param name="validFrom">The license valid from date.</param>
    /// <param name="validUntil">The license valid until date.</param>
    /// <param name="metadata">The license metadata.</param>
    public LicenseCollection(IEnumerable<ILicense> licenses, DateTimeOffset validFrom, DateTimeOffset validUntil, IEnumerable<ILicenseMetadata> metadata)
    {
      // The licenses and metadata sequences are stored as given, not copied, so a lazy sequence is
      // evaluated again on each enumeration.
      AssertionHelper.NotNull(licenses, "licenses");
      AssertionHelper.NotNull(metadata, "metadata");

      // Equal from and until values are allowed, which gives a zero-length validity window.
      if (validFrom > validUntil)
      {
        throw new ArgumentException("Cannot create a license collection when valid from is after valid until.");
      }

      this.Licenses = licenses;
      this.ValidFrom = validFrom;
      this.ValidUntil = validUntil;
      this.Metadata = metadata;
    }

    /// <summary>
    /// Gets the licenses.
    /// </summary>
    /// <value>The licenses.</value>
    public IEnumerable<ILicense> Licenses { get; }

    /// <summary>
    /// Gets valid until date.
    /// </summary>
    /// <value>The valid until date.</value>
    public DateTimeOffset ValidUntil { get; }

    /// <summary>
    /// Gets valid from date.
    /// </summary>
    /// <value>The valid from date.</value>
    public DateTimeOffset ValidFrom { get; }

    /// <summary>
    /// Gets the license metadata.
    /// </summary>
    /// <value>The license metadata.</value>
    public IEnumerable<ILicenseMetadata> Metadata { get; }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<ILicense> GetEnumerator()
    {
      // Enumerating the collection is the same as enumerating Licenses, so LINQ can be used on the
      // collection directly.
      return this.Licenses.GetEnumerator();
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // string.Join calls ToString on each license and metadata entry, which is why those types
      // override it.
      return
        string.Format(
          "[License Collection: Valid From='{0}', Valid Until='{1}', Licenses='{2}', Metadata='{3}']",
          this.ValidFrom,
          this.ValidUntil,
          string.Join(", ", this.Licenses),
          string.Join(", ", this.Metadata));
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
    /// </returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      // Non-generic callers are routed to the typed enumerator.
      return this.GetEnumerator();
    }
  }
}
