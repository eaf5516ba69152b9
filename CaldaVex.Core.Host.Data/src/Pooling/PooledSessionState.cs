/*
 * Three session states; Active is 0, so an unset value reads as Active.
 */
namespace CaldaVex.Core.Host.Data.Pooling
{
  public enum PooledSessionState
  {
		Active,

		Duplicate,

		Terminated,
  }
}
