namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Says how the group chat servers are found: from fixed look-up addresses
    /// (<see cref="GroupChatServerAddressSettings"/>) or by auto-provisioning
    /// (<see cref="AutoProvisionedGroupChatServerAddressSettings"/>).
    /// </summary>
    public interface IGroupChatServerAddressSettings
    {
    }
}
