/*
 * Reports which channels are provisioned and which are active, with a provisioning state per
 * channel and a membership check for each.
 */
using System;
using System.Collections.Generic;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public interface IChannelProvider
	{
		IEnumerable<Uri> ActiveChannels { get; }

		IEnumerable<Uri> ProvisionedChannels { get; }

		IDictionary<Uri, ChannelProvisionedState> ProvisionedChannelStates { get; }


		bool HasActiveChannel(Uri channel);

		bool HasChannel(Uri channel);
	}
}
