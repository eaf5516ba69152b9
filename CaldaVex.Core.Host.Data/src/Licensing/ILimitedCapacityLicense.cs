/*
 * An ILicense that also carries an int capacity and equality against any ILicense.
 */
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface ILimitedCapacityLicense : ILicense, IEquatable<ILicense>
  {
	  int LicensedCapacity { get; }
  }
}
