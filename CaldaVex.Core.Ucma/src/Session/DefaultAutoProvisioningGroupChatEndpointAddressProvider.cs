/*
 * Turns the persistent chat configuration from the local endpoint's provisioning data into a group
 * chat address bundle. The base class fetches that configuration and converts fetch failures. This
 * class then rejects, in order, a missing address, a user not enabled for persistent chat, and an
 * address that is not an absolute URI, each as a ConnectionException with
 * ConfigurationResolutionFailed.
 */
namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    /// A provider that asynchronously gets the group chat endpoint addresses bundle from provisioning data.
    /// </summary>
    internal sealed class DefaultAutoProvisioningGroupChatEndpointAddressProvider :
        AbstractGroupChatServerProvisioningDataProvider,
        IGroupChatEndpointAddressProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultAutoProvisioningGroupChatEndpointAddressProvider"/> class.
        /// </summary>
        /// <param name="endpointResolver">The endpoint resolver for a local endpoint.</param>
        public DefaultAutoProvisioningGroupChatEndpointAddressProvider(
            IEndpointResolver<IWrappedLocalEndpoint> endpointResolver)
            : base(endpointResolver)
        {
        }

        /// <inheritdoc/>
        public async Task<GroupChatEndpointAddressBundle> GetGroupChatEndpointAddressBundleAsync()
        {
            // Throws InvalidOperationException when the endpoint is not yet available, or
            // ConnectionException when the provisioning fetch fails or holds no chat
            // configuration.
            var groupChatServerConfiguration = await this.GetGroupChatServerConfigurationAsync();
            var rawEndpointAddress = groupChatServerConfiguration.DefaultPersistentChatUri;

            // Null and empty strings both count as having no pool. This check runs before the
            // enabled check, so a user with no address gets this message even if they are also not
            // enabled.
            if (string.IsNullOrEmpty(rawEndpointAddress))
            {
                throw new ConnectionException(
                    "Could not obtain look up server address as a persistent chat pool is not available in the " +
                    "topology.",
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }

            if (!groupChatServerConfiguration.IsPersistentChatEnabled)
            {
                throw new ConnectionException(
                    "Could not obtain look up server address as the user is not enabled for persistent chat.",
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }

            // Should always be URI compatible
            if (!Uri.TryCreate(groupChatServerConfiguration.DefaultPersistentChatUri, UriKind.Absolute, out var endpointUri))
            {
                // A relative value such as a bare path fails UriKind.Absolute and ends up here,
                // with the raw value quoted in the message.
                throw new ConnectionException(
                    "Could not obtain look up server address as the retrieved value '" + rawEndpointAddress + "' " +
                    "is not a well formed URI.",
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }

            // The one parsed URI is passed both as the main address and, through ToEnumerable, as
            // the address list, so provisioning data contributes no other addresses.
            return new GroupChatEndpointAddressBundle(endpointUri, endpointUri.ToEnumerable());
        }
    }
}
