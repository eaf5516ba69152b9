namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens
{
  /// <summary>
  /// Names something a client subscribes to: one subscription, or a device screen that stands for
  /// a set of subscriptions. Definitions compare by value.
  /// </summary>
  public interface ISubscriptionDefinition
  {
  }
}
