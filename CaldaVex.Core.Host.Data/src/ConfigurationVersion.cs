/*
 * Holds the configuration version as a const string. Because it is const, its value is copied into
 * the assemblies that reference it when they are compiled.
 */
namespace CaldaVex.Core.Host.Data
{
	public static class ConfigurationVersion
	{
		public const string Version = "19.3";
	}
}
