/*
 * Immutable holders for call routing: a routing object wraps a sequence of ICE server entries,
 * each an address plus user name and password. The sequence is stored as passed, so a lazy query
 * reruns on each enumeration.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class CallRoutingConfiguration
	{
		public CallRoutingConfiguration(IEnumerable<IceServerConfiguration> iceServers)
		{
			this.IceServers = iceServers;
		}

		public IEnumerable<IceServerConfiguration> IceServers { get; }
	}

	public sealed class IceServerConfiguration
	{
		public IceServerConfiguration(string serverAddress, string userName, string password)
		{
			this.ServerAddress = serverAddress;
			this.UserName = userName;
			this.Password = password;
		}

		public string ServerAddress { get; }
		
		public string UserName { get; }
		
		public string Password { get; }
	}
}
