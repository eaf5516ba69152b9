namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Collaboration.Connectors;
    using Common.Runtime;
    using Wrappers.Collaboration;
    using Presence = Wrappers.Collaboration.Presence;

    /// <summary>
    /// Look up server endpoint provider which resolves all available endpoint addresses from the current
    /// topology's CMS datastore as a fallback and discovers preferred look up server address through the Skype
    /// for Business server signaling registration process.
    /// </summary>
    internal sealed class AllPoolsAutoProvisioningGroupChatEndpointAddressProvider
        : AbstractGroupChatServerProvisioningDataProvider, IGroupChatEndpointAddressProvider
    {
        public AllPoolsAutoProvisioningGroupChatEndpointAddressProvider(IEndpointResolver<IWrappedLocalEndpoint> endpointResolver)
            : base(endpointResolver)
        {
        }

        /// <summary>
        /// Asynchronously obtains the persistent chat look up server endpoint address bundle.
        /// </summary>
        /// <exception cref="ConnectionException">Thrown if unable to obtain required endpoint addresses of the look up server.</exception>
        public async Task<GroupChatEndpointAddressBundle> GetGroupChatEndpointAddressBundleAsync()
        {
            // The configuration is fetched once, and every check below reads from this same
            // snapshot.
            var chatServerConfiguration = await GetGroupChatServerConfigurationAsync();

            // An empty default address means no pool exists, so this is reported as service
            // unavailable before anything else is checked.
            if (string.IsNullOrEmpty(chatServerConfiguration.DefaultPersistentChatUri))
            {
                throw new ConnectionException(
                    "Could not obtain look up server address as a persistent chat pool is not available in the topology.",
                    ConnectionFailureReason.ServerComponentNotFound);
            }

            // The pool list is copied once so that the emptiness check and the conversion below
            // see the same items.
            var chatServerAddresses = chatServerConfiguration.PersistentChatUris.ToList();
            if (chatServerAddresses == null || !chatServerAddresses.Any())
            {
                throw new ConnectionException(
                    "Could not obtain look up server address as no persistent chat pool is available in the topology.",
                    ConnectionFailureReason.ServerComponentNotFound);
            }

            // The enabled flag is checked only after the address checks, so a missing pool is
            // reported as unavailable, not as a user setting.
            if (!chatServerConfiguration.IsPersistentChatEnabled)
            {
                throw new ConnectionException(
                    "Could not obtain look up server address as the user is not enabled for persistent chat.",
                    ConnectionFailureReason.ModalityNotEnabled);
            }

            // The preferred address is converted on its own and need not appear in the fallback
            // list.
            Uri preferredAddress = CreateUri(chatServerConfiguration.DefaultPersistentChatUri);
            // Each address is converted in list order, and the first malformed one aborts the
            // whole bundle.
            var addresses = chatServerAddresses.Select(CreateUri).ToList();
            return new GroupChatEndpointAddressBundle(preferredAddress, addresses);
        }
        
        /// <summary>
        /// Creates a URI from the specified address.
        /// </summary>
        /// <exception cref="ConnectionException">Thrown if URI cannot be created from the specified address.</exception>
        private static Uri CreateUri(string address)
        {
            // A null address fails this assertion and never reaches the URI parse.
            AssertionHelper.NotNull(address, nameof(address));

            Uri uri;
            // Only absolute URIs are accepted, so a bare host or a relative path is rejected here.
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                throw new ConnectionException(
                    $"Could not obtain look up server address as the retrieved value '{address}' is not a well formed URI.",
                    ConnectionFailureReason.ServerComponentNotFound);
            }

            return uri;
        }
    }
}
