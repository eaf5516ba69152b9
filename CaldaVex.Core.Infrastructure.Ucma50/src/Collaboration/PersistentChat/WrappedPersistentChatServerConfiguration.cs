using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// Wrapper class around the server configuration for Microsoft Office Communicator Persistent Chat server. 
    /// </summary>
    internal sealed class WrappedPersistentChatServerConfiguration : IWrappedGroupChatServerConfiguration
    {
        private readonly PersistentChatServerConfiguration serverConfiguration;

        /// <summary>
        /// Internal because only the services wrapper builds this from the live server
        /// configuration; the value is not checked for null.
        /// </summary>
        internal WrappedPersistentChatServerConfiguration(PersistentChatServerConfiguration serverConfiguration)
        {
            this.serverConfiguration = serverConfiguration;
        }

        /// <summary>
        /// Gets the maximum allowed size in characters that a message for a single chat may contain.
        /// </summary>
        public int MessageSizeLimit
        {
            get
            {
                return serverConfiguration.MessageSizeLimit;
            }
        }

        /// <summary>
        /// Gets the maximum history size in characters that a message for a single chat may contain.
        /// </summary>
        public int StorySizeLimit
        {
            get
            {
                return serverConfiguration.StorySizeLimit;
            }
        }

        /// <summary>
        /// Gets the domain display name of the home server.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return serverConfiguration.DisplayName;
            }
        }
    }
}
