/*
 * States a channel's provisioning can be in, from idle to active.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
	public enum ChannelProvisionedState
	{
		Idle = 0,
		Activating = 1,
		Active = 2,
	}
}
