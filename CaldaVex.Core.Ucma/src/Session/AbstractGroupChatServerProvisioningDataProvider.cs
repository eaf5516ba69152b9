namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    /// <summary>
    /// An abstract provider for group chat provisioning data based off of an endpoint resolver.
    /// </summary>
    internal abstract class AbstractGroupChatServerProvisioningDataProvider
    {
        /// <summary>
        /// The resolver for the underlying endpoint.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> endpointResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractGroupChatServerProvisioningDataProvider"/> class.
        /// </summary>
        /// <param name="endpointResolver">The endpoint resolver for a local endpoint.</param>
        protected AbstractGroupChatServerProvisioningDataProvider(
            IEndpointResolver<IWrappedLocalEndpoint> endpointResolver)
        {
            AssertionHelper.NotNull(endpointResolver, nameof(endpointResolver));

            this.endpointResolver = endpointResolver;
        }

        /// <summary>
        /// Obtains the group chat server configuration from the provisioning data.
        /// </summary>
        /// <returns>The <see cref="WrappedPersistentChatConfiguration"/> associated with the user.</returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the local endpoint is not in a state to obtain provisioning data.
        /// </exception>
        /// <exception cref="ConnectionException">
        /// Thrown when connecting to get provisioning data failed.
        /// </exception>
        protected async Task<WrappedPersistentChatConfiguration> GetGroupChatServerConfigurationAsync()
        {
            // Shared by the group chat address provider and the enabled policy so both interpret
            // provisioning failures the same way.
            var localEndpoint = this.endpointResolver.Dependency;

            // Null means the endpoint was not yet made available, which is a caller state error
            // rather than a connection failure.
            if (localEndpoint == null)
            {
                throw new InvalidOperationException("Cannot obtain persistent chat configuration as the local " +
                    "endpoint is not available.");
            }

            WrappedProvisioningData provisioningData;
            try
            {
                provisioningData = await localEndpoint.GetProvisioningDataAsync();
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Rewrapped with the same type so callers can still tell state errors apart from
                // connection failures.
                throw new InvalidOperationException(
                    "Failed to obtain persistent chat configuration from the provisioning data as the operation " +
                    "is not allowed in the current state. See the inner exception for details.",
                    invalidOperationException);
            }
            catch (WrappedPublishSubscribeException publishSubscribeException)
            {
                // Publish/subscribe and real-time failures both map to MalformedConfiguration so
                // callers see one connection failure reason.
                throw new ConnectionException(
                    "Could not retrieve persistent chat configuration because the operation to obtain provisioning " +
                    "data failed. See the inner exception for details.",
                    publishSubscribeException,
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }
            catch (WrappedRealTimeException realTimeException)
            {
                throw new ConnectionException(
                    "Could not retrieve persistent chat configuration because the operation to obtain provisioning " +
                    "data failed. See the inner exception for details.",
                    realTimeException,
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }

            // A missing configuration is reported as ServerAddressNotSupported, the same reason
            // used when no chat pool URI is present.
            if (provisioningData.PersistentChatConfiguration == null)
            {
                throw new ConnectionException(
                    "Could not obtain persistent chat configuration as the provisioning data contains " +
                    "no persistent chat configuration. A persistent chat pool may not be properly configured " +
                    "in the topology.",
                    ConnectionFailureReason.ConfigurationResolutionFailed);
            }

            return provisioningData.PersistentChatConfiguration;
        }
    }
}
