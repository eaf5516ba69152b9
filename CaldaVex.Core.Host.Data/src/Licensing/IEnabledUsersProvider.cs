/*
 * Declares an async count of enabled users, returned as an int.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface IEnabledUsersProvider
  {
	  Task<int> CountEnabledUsersAsync();
  }
}
