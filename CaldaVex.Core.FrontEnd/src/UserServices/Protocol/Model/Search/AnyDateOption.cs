namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search
{
  /// <summary>
  /// A date option that represents an any date.
  /// </summary>
  public class AnyDateOption
    : AbstractDateOption
  {
    //Marker class
    public AnyDateOption()
    {
    }
  }
}
