using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents information carried by a license token that grants no right, such as the license holder.
  /// </summary>
  public interface ILicenseMetadata : IEquatable<ILicenseMetadata>
  {
  }
}
