/*
 * Tells whether an event came from the remote side or the local side.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
	public enum EventSource
	{
		Remote = 0,
		Local = 1,
	}
}
