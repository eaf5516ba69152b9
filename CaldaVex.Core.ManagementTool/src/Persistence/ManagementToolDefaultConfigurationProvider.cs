/*
 * Declares a provider of default configuration that needs async initialization, along with state
 * and read-mode enums; GetPropertyOrDefault takes a property selector and a description string.
 */
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal enum ConfigurationValidationManagerState
	{
		Initial,
		Initializing,
		Initialized
	}

	internal enum ConfigurationReadMode
	{
		Existing,
		Default
	}

	internal interface IDefaultConfigurationProvider<TConfiguration>
	{
		TConfiguration DefaultConfiguration { get; }

		Task InitializeDefaultConfigurationAsync();

		TProperty GetPropertyOrDefault<TProperty>(TConfiguration configuration, Func<TConfiguration, TProperty> propertySelector, string propertyDescription);
	}
}
