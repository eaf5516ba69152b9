/*
 * Declares creation of a new ISessionPoolDbContext.
 */
namespace CaldaVex.Core.Host.Data.Pooling
{
  public interface ISessionPoolDbContextFactory
  {
	  ISessionPoolDbContext Create();
  }
}
