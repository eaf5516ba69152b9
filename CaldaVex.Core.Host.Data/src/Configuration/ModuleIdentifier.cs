/*
 * Lists the modules that a dependency policy can be built for.
 */
namespace CaldaVex.Core.Host.Data.Configuration
{
	public enum ModuleIdentifier
	{
		PrivateApi,
		MobileChat,
		FoundationApi,
	}
}
