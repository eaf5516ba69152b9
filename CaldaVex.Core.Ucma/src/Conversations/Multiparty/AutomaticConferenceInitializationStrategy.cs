/*
 * Builds conference join options from the conferencing capabilities of the local endpoint, and
 * treats per-conference property setup as nothing to do. It first awaits the endpoint resolver's
 * establishment task and only then reads capabilities through the resolved endpoint, so callers
 * may invoke it before the endpoint is ready. It picks the most permissive allowed access level
 * and the highest allowed automatic leader assignment.
 */
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal sealed class AutomaticConferenceInitializationStrategy : IConferenceInitializationStrategy
    {
        private readonly IEndpointResolver<IWrappedLocalEndpoint> endpointResolver;

        public AutomaticConferenceInitializationStrategy( IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver )
        {
            AssertionHelper.NotNull( localEndpointResolver, nameof( localEndpointResolver ) );

            this.endpointResolver = localEndpointResolver;
        }

        public async Task<WrappedConferenceJoinOptions> CreateConferenceJoinOptionsAsync()
        {
            await this.endpointResolver.EstablishmentPromise;

            IWrappedConferencingCapabilities conferencingCapabilities =
                await this.endpointResolver.Dependency.ConferenceServices.GetConferencingCapabilitiesAsync();

            WrappedConferenceAccessLevel accessLevel =
                ConferenceAccessLevelHelper.GetMostPermissiveAccessLevel( conferencingCapabilities.AllowedAccessLevels );
            // Locked and Invited both keep other users from joining, so a conference at either
            // level would be unusable; the method fails instead of returning options.
            if ( accessLevel == WrappedConferenceAccessLevel.Locked || accessLevel == WrappedConferenceAccessLevel.Invited )
            {
                throw new ConferenceInitializationException(
                    $"Cannot create conference join options as the most permissive access level '{accessLevel}' does not allow other users to join.", null );
            }

            // DefaultIfEmpty makes an empty allowed list yield the enum's default value, where Max
            // alone would throw on an empty sequence.
            WrappedAutomaticLeaderAssignment automaticLeaderAssignment =
                conferencingCapabilities.AllowedAutomaticLeaderAssignments.DefaultIfEmpty().Max();

            return new WrappedConferenceJoinOptions( automaticLeaderAssignment, accessLevel );
        }

        public Task InitializeConferencePropertiesAsync( string multipartyChatId, IWrappedConferenceSession conferenceSession )
        {
            // NO-OP as we expect the conference created through the ma-chan channel to be usable by multiparty.
            return Task.CompletedTask;
        }

        public override string ToString()
        {
            return "[Automatic Conference Initialization Strategy]";
        }
    }
}
