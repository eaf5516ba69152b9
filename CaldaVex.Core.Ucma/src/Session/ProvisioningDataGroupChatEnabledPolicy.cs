namespace CaldaVex.Core.Ucma.Session
{
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    /// A group chat enabled policy that determines whether the current endpoint
    /// is enabled for group chat based off provisioning data.
    /// </summary>
    internal sealed class ProvisioningDataGroupChatEnabledPolicy : AbstractGroupChatServerProvisioningDataProvider, IGroupChatEnabledPolicy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProvisioningDataGroupChatEnabledPolicy"/> class.
        /// </summary>
        /// <param name="endpointResolver">The endpoint resolver for a local endpoint.</param>
        public ProvisioningDataGroupChatEnabledPolicy(IEndpointResolver<IWrappedLocalEndpoint> endpointResolver)
            : base(endpointResolver)
        {
        }

        /// <inheritdoc/>
        public async Task AssertGroupChatEnabledAsync()
        {
            // Provisioning failures surface from here as InvalidOperationException or
            // ConnectionException.
            var groupChatServerConfiguration = await this.GetGroupChatServerConfigurationAsync();
            // A disabled user maps to EndpointUriNotSupported, matching the address provider's
            // check.
            if (!groupChatServerConfiguration.IsPersistentChatEnabled)
            {
                throw new ConnectionException(
                    "The user is not enabled for persistent chat according to the " +
                    "provisioning data.",
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"[Provisioning Data Group Chat Enabled Policy]";
        }
    }
}
