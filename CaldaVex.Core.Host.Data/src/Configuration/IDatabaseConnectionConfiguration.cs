/*
 * Declares the connection string that database-backed configurations share.
 */
namespace CaldaVex.Core.Host.Data.Configuration
{
	public interface IDatabaseConnectionConfiguration
	{
		string DatabaseConnectionString { get; }
	}
}
