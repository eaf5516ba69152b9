/*
 * Lists the application types that a module policy can expect.
 */
namespace CaldaVex.Core.Host.Data.Configuration
{
	public enum ApplicationType
	{
		User,
		Agent
	}
}
