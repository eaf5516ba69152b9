/*
 * A wrapped context with two sets, ServerInstance rows and Session rows.
 */
using System;
using CaldaVex.Core.Host.Data.Database;

namespace CaldaVex.Core.Host.Data.Pooling
{
  public interface ISessionPoolDbContext: IWrappedDbContext, IDisposable
  {
	  IWrappedDbSet<ServerInstance> ServerInstances { get; }

	  IWrappedDbSet<Session> Sessions { get; }
  }
}
