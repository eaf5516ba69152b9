/*
 * Adds to a channel provider the means to replace its channel set.
 */
using System;
using System.Collections.Generic;


namespace CaldaVex.Core.FrontEnd.Agent
{
	interface IAgentChannelManager : IChannelProvider
	{
		void SetChannels(IEnumerable<Uri> newChannels);
	}
}
