/*
 * Lists the two ways to authenticate to a database.
 */
namespace CaldaVex.Core.Host.Data.Configuration
{
	public enum DatabaseAuthenticationMethod
	{
		Sql,
		Windows,
	}
}
