/*
 * Declares creation of an IEventDbContext, which is IDisposable, so its holder can dispose it with
 * using.
 */
namespace CaldaVex.Core.Host.Data.Database.EventSourcing
{
  public interface IEventDbContextFactory
  {
	  IEventDbContext Create();
  }
}
