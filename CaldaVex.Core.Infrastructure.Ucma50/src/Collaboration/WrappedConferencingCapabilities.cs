/*
 * Exposes a UCMA ConferencingCapabilities object through IWrappedConferencingCapabilities,
 * converting each collection of allowed settings to wrapped values with
 * UcmaToWrappedTypeConverter.ToWrapped.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    using System.Collections.Generic;
    using System.Linq;

    using Microsoft.Rtc.Collaboration;

    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Common.Runtime;

    using UcmaUtilities = CaldaVex.Core.Infrastructure.Ucma50.Utilities;

    internal sealed class WrappedConferencingCapabilities : IWrappedConferencingCapabilities
    {
        #region Fields
        /// <summary>
        /// The source of every property; it is stored as given and never replaced.
        /// </summary>
        private readonly ConferencingCapabilities conferencingCapabilities;
        #endregion Fields

        #region Constructors
        public WrappedConferencingCapabilities(ConferencingCapabilities conferencingCapabilities)
        {
            AssertionHelper.NotNull(conferencingCapabilities, "conferencingCapabilities");
            
            this.conferencingCapabilities = conferencingCapabilities;
        }
        #endregion Constructors

        #region Properties
        public IEnumerable<WrappedConferenceAccessLevel> AllowedAccessLevels
        {
            // Each get returns a fresh deferred Select over the UCMA collection, so conversion
            // runs on every enumeration and reflects the collection's contents at that moment.
            get { return this.conferencingCapabilities.AllowedAccessLevels.Select(cal => UcmaUtilities.UcmaToWrappedTypeConverter.ToWrapped(cal)); }            
        }

        public IEnumerable<WrappedAutomaticLeaderAssignment> AllowedAutomaticLeaderAssignments
        {
            // The same deferred projection, over the automatic leader assignment values.
            get { return this.conferencingCapabilities.AllowedAutomaticLeaderAssignments.Select(ala => UcmaUtilities.UcmaToWrappedTypeConverter.ToWrapped(ala)); }
        }

        public IEnumerable<WrappedLobbyBypass> AllowedLobbyBypassSettings
        {
            // The same deferred projection, over the lobby bypass values.
            get { return this.conferencingCapabilities.AllowedLobbyBypassSettings.Select(lbs => UcmaUtilities.UcmaToWrappedTypeConverter.ToWrapped(lbs)); }
        }
        #endregion Properties
    }
}
