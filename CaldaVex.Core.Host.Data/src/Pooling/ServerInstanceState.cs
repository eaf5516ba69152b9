/*
 * Two states; Inactive is 0, so an unset value reads as Inactive.
 */
namespace CaldaVex.Core.Host.Data.Pooling
{
  public enum ServerInstanceState
  {
	  Inactive,

	  Active,
  }
}
