/*
 * Wraps the sequence of ICE server entries for call routing, keeping the enumerable as given
 * without enumerating or copying it.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class CallRoutingConfiguration
    {
        public CallRoutingConfiguration(
            IEnumerable<IceServerConfiguration> iceServers)
        {
            this.IceServers = iceServers;
        }

        public IEnumerable<IceServerConfiguration> IceServers
        {
            get;
        }
    }
}
