namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update physical address of a user.
  /// </summary>
  public sealed class PhysicalAddressUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The address may be null.
    /// </summary>
    public PhysicalAddressUpdate(PhysicalAddress physicalAddress)
    {
      this.PhysicalAddress = physicalAddress;
    }

    public PhysicalAddress PhysicalAddress { get; }
  }
}
