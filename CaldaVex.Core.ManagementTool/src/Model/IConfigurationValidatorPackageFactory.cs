/*
 * Creates a ConfigurationValidatorPackage for a given read-only configuration.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IConfigurationValidatorPackageFactory
	{
		ConfigurationValidatorPackage CreateConfigurationValidatorPackage( IReadOnlyConfiguration configuration );
	}
}
