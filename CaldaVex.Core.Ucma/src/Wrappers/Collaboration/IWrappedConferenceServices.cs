/*
 * Declares how conferencing capabilities are fetched. GetConferencingCapabilitiesAsync yields the
 * allowed access levels, automatic leader assignments and lobby bypass settings, each typed by an
 * enum declared below.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedConferenceServices
    {
        Task<IWrappedConferencingCapabilities> GetConferencingCapabilitiesAsync();
    }

    /// <summary>
    /// Each collection uses the same enum type that
    /// IWrappedConferenceSession.ModifyConferenceConfigurationAsync takes for that setting.
    /// </summary>
    public interface IWrappedConferencingCapabilities
    {
        IEnumerable<WrappedConferenceAccessLevel> AllowedAccessLevels { get; }
        IEnumerable<WrappedAutomaticLeaderAssignment> AllowedAutomaticLeaderAssignments { get; }
        IEnumerable<WrappedLobbyBypass> AllowedLobbyBypassSettings { get; }
    }

    public enum WrappedConferenceAccessLevel
    {
        None,
        SameEnterprise,
        Locked,
        Invited,
        Everyone
    }

    public enum WrappedLobbyBypass
    {
        Disabled,
        EnabledForGatewayParticipants
    }

    public enum WrappedAutomaticLeaderAssignment
    {
        Disabled,
        SameEnterprise,
        Everyone
    }
}
