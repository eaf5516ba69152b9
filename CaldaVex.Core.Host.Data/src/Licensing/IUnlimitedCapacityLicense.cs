namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license for an unlimited number of users or devices.
  /// </summary>
  public interface IUnlimitedCapacityLicense : ILicense
  {
  }
}
