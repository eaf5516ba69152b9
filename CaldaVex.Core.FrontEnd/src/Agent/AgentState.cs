/*
 * Lists the lifecycle states an agent moves through, from idle to active and back.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
	public enum AgentState
	{
		Idle = 0,
		Activating = 1,
		Active = 2,
		Deactivating = 3,
	}
}
