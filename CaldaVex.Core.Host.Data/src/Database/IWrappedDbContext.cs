/*
 * A disposable database context narrowed to opening its connection and saving changes
 * asynchronously, with a Task<int> result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Data.Database
{
  public interface IWrappedDbContext: IDisposable
  {
		void OpenConnection();
		Task<int> SaveChangesAsync(CancellationToken cancellationToken);
  }
}
