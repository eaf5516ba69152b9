/*
 * Immutable holder for the ICE server list; the constructor keeps the given sequence reference
 * without checking it.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class CallRoutingConfiguration
    {
        public CallRoutingConfiguration(IEnumerable<IceServerConfiguration> iceServers)
        {
            this.IceServers = iceServers;
        }

        public IEnumerable<IceServerConfiguration> IceServers { get; }
    }
}
