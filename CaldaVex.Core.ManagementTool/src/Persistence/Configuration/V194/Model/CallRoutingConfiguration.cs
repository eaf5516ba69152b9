/*
 * Wraps the ICE server entries of the call routing section; the sequence is stored as given, not
 * copied or enumerated.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class CallRoutingConfiguration {

        public CallRoutingConfiguration(IEnumerable<IceServerConfiguration> iceServers) {
            this.IceServers = iceServers;
        }

        public IEnumerable<IceServerConfiguration> IceServers { get; }
    }
}
