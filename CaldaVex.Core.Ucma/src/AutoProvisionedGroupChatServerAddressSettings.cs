using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Immutable container for the group chat server address settings of a user's group chat enabled endpoint where said address settings are automatically provisioned.
    /// </summary>
    public sealed class AutoProvisionedGroupChatServerAddressSettings : IGroupChatServerAddressSettings
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="AutoProvisionedGroupChatServerAddressSettings" /> class.
        /// </summary>
        /// <param name="connectToAllGroupChatServers">
        /// Indicates whether or not to connect to all group chats servers in the pool.
        /// If set to true the platform will connect to all group chat servers in the pool, if set to false the platform will
        /// connect to one group chat server in the pool.
        /// </param>
        public AutoProvisionedGroupChatServerAddressSettings(bool connectToAllGroupChatServers)
        {
            // True connects to every group chat server in the pool, and false connects to only
            // one. No server addresses are supplied in this mode, which is why nothing else is
            // validated.
            this.ConnectToAllGroupChatServers = connectToAllGroupChatServers;
        }

        public bool ConnectToAllGroupChatServers { get; private set; }

        public override string ToString()
        {
            return string.Format("[AutoProvisionedGroupChatServerAddressSettings: Connect To All Group Chat Servers='{0}']",
                                 this.ConnectToAllGroupChatServers);
        }
    }
}
