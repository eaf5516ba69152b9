/*
 * Immutable holder for a fixed set of presence states and a flag disabling instant messaging; the
 * sequence is stored as passed, without a null check.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    public sealed class LegacyStaticConnectorCapabilities
    {
        public LegacyStaticConnectorCapabilities(IEnumerable<PresenceState> presenceStates, bool disableIm)
        {
            PresenceStates = presenceStates;
            DisableIm = disableIm;
        }

        public IEnumerable<PresenceState> PresenceStates { get; }

        public bool DisableIm { get; }
    }
}
