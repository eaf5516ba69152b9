/*
 * Declares read-only call routing settings as a sequence of ICE servers.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Media
{
	public interface IReadOnlyCallRoutingConfiguration
	{
		IEnumerable<IceServerConfiguration> IceServers { get; }
	}
}
