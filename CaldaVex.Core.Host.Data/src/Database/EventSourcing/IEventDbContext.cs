/*
 * A wrapped database context whose only added member is the set of EventEntity rows.
 */
using System;

namespace CaldaVex.Core.Host.Data.Database.EventSourcing
{
  public interface IEventDbContext : IWrappedDbContext, IDisposable
  {
	  IWrappedDbSet<EventEntity> Events { get; }
  }
}
