using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents one right granted by a license token, such as a module or a capacity.
  /// </summary>
  public interface ILicense : IEquatable<ILicense>
  {
  }
}
