/*
 * Abstract base for search date filters. KnownType lets data-contract serialization resolve its
 * three subclasses.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search
{
  [KnownType(typeof(OnDateOption))]
  [KnownType(typeof(RangeDateOption))]
  [KnownType(typeof(AnyDateOption))]
  public abstract class AbstractDateOption
  {
    protected AbstractDateOption()
    {
    }
  }
}
