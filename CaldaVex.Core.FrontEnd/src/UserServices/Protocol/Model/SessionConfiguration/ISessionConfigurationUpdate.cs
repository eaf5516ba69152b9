namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration
{
  /// <summary>
  /// One change to the configuration of a session (for instance the ICE servers or whether the
  /// user may set a photo), sent to the client in a session configuration update.
  /// </summary>
  public interface ISessionConfigurationUpdate
  {
  }
}
