using System;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides an object that can initialize the properties of a conference via allowed properties
    /// that are determined manually from the endpoint resolver responsible for the establishment of
    /// the endpoint used to join the conference.
    /// </summary>
    internal sealed class ManualConfigurationConferenceInitializationStrategy : IConferenceInitializationStrategy
    {
        /// <summary>
        /// The endpoint may not be established yet when this object is created, so it is held by
        /// resolver and awaited when it is used.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> endpointResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualConfigurationConferenceInitializationStrategy" /> class.
        /// </summary>
        /// <param name="localEndpointResolver">
        /// The endpoint resolver used to join conferences for which the
        /// <see cref="IWrappedConferenceSession" />s are being initialized.
        /// </param>
        public ManualConfigurationConferenceInitializationStrategy(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver)
        {
            AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");

            this.endpointResolver = localEndpointResolver;
        }

        /// <summary>
        /// Creates a new <see cref="WrappedConferenceJoinOptions" /> instance that might, depending
        /// on the underlying UCMA platform, impose constraints on the creation of the conference.
        /// </summary>
        /// <returns>
        /// A <see cref="Task{TResult}" /> encapsulating the
        /// <see cref="WrappedConferenceJoinOptions" /> instance that might contain constraints to
        /// be applied to the creation of the conference.
        /// </returns>
        /// <remarks>
        /// This strategy cannot specify conference constraints.
        /// </remarks>
        public Task<WrappedConferenceJoinOptions> CreateConferenceJoinOptionsAsync()
        {
            // There are no conference constraints required under this strategy.
            return Task.FromResult<WrappedConferenceJoinOptions>(null);
        }

        /// <summary>
        /// Initializes the properties of a <see cref="IWrappedConferenceSession" />.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat corresponding to the conference session.</param>
        /// <param name="conferenceSession">The newly created and unpopulated (but not yet startup) conference session.</param>
        /// <returns>
        /// The asynchronous task responsible for the initialization of the conference properties.
        /// </returns>
        public async Task InitializeConferencePropertiesAsync(
            string multipartyChatId,
            IWrappedConferenceSession conferenceSession)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(conferenceSession, "conferenceSession");

            // Failures from waiting, querying capabilities and changing the configuration are all
            // turned into ConferenceInitializationException. An exception thrown inside this block
            // of that same type passes through unchanged, because no handler here catches it.
            try
            {
                // Wait until the endpoint has been established before retrieving its capabilities.
                await endpointResolver.EstablishmentPromise;

                // The capabilities are read from the endpoint, not from the session, so the limits
                // reflect what this endpoint's server allows.
                IWrappedConferencingCapabilities conferencingCapabilities =
                    await endpointResolver.Dependency.ConferenceServices.GetConferencingCapabilitiesAsync();

                // Determine the most permissive configuration options that are available.

                WrappedConferenceAccessLevel mostPermissiveAccessLevel =
                    ConferenceAccessLevelHelper.GetMostPermissiveAccessLevel(conferencingCapabilities.AllowedAccessLevels);

                // For the allowed lobby bypass settings we fall-back to the default of limited bypass
                // if the enumeration of settings is empty - this indicates that the allowed configuration
                // is unknown (the server is too old).
                WrappedLobbyBypass mostPermissiveLobbyBypass =
                    conferencingCapabilities.AllowedLobbyBypassSettings.DefaultIfEmpty().Max();

                // For the allowed leader assignment settings we fall-back to the default of no automatic 
                // leader assignment if the enumeration of settings is empty - this indicates that the 
                // allowed configuration is unknown (the server is too old).
                WrappedAutomaticLeaderAssignment mostPermissiveAutomaticLeaderAssignment =
                    conferencingCapabilities.AllowedAutomaticLeaderAssignments.DefaultIfEmpty().Max();

                // A conference that no one else can join is useless for a multiparty chat, so
                // initialization stops here instead of applying the settings. Unknown is treated
                // the same way, because it cannot be shown to admit anyone.
                if (mostPermissiveAccessLevel == WrappedConferenceAccessLevel.Locked ||
                    mostPermissiveAccessLevel == WrappedConferenceAccessLevel.None)
                {
                    // There is no inner exception, because the failure is a decision made here
                    // rather than an error raised by the platform.
                    throw new ConferenceInitializationException(
                        $"Cannot initialize conference as the most permissive access level '{mostPermissiveAccessLevel}' does not allow other users to join.",
                        null);
                }

                Logger.Verbose(
                    "Initializing the conference configuration for multiparty '{0}' using most permissive allowed settings: " +
                    "access level '{1}', lobby bypass '{2}', automatic leader assignment '{3}'.",
                    multipartyChatId,
                    mostPermissiveAccessLevel,
                    mostPermissiveLobbyBypass,
                    mostPermissiveAutomaticLeaderAssignment);

                // All three settings are applied in one request, so none of them is changed unless
                // the access level check has passed.
                await conferenceSession.ModifyConferenceConfigurationAsync(
                    mostPermissiveAccessLevel,
                    mostPermissiveLobbyBypass,
                    mostPermissiveAutomaticLeaderAssignment);

            }
            catch (InvalidOperationException ex)
            {
                // Handlers are ordered from the specific wrapped exception types to the general
                // WrappedRealTimeException, so each failure receives the most precise message
                // available.
                throw new ConferenceInitializationException(
                    "Failed to modify conference configuration as the conference is not in a state in which configuration " +
                    "can be changed. See the inner exception for details.",
                    ex);

            }
            catch (NotSupportedException ex)
            {
                throw new ConferenceInitializationException(
                    "Failed to modify conference configuration as the operation is not supported.",
                    ex);

            }
            catch (WrappedOperationTimeoutException ex)
            {
                throw new ConferenceInitializationException(
                    "Failed to modify conference configuration as the operation timed out. See the inner exception for details.",
                    ex);
            }
            catch (WrappedConferenceFailureException ex)
            {
                throw new ConferenceInitializationException(
                    "Failed to modify conference configuration as the conferencing service failed to process the command. " +
                    "See the inner exception for details.",
                    ex);
            }
            catch (WrappedRealTimeException ex)
            {
                throw new ConferenceInitializationException(
                    "Failed to modify conference configuration as an error was encountered sending the request. " +
                    "See the inner exception for details.",
                    ex);
            }
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "[Manual Configuration Conference Initialization Strategy]";
        }
    }
}
