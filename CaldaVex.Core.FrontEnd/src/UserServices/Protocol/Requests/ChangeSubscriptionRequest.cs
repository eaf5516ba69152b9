using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Changes the chat that a session is subscribed to.
  /// </summary>
  public sealed class ChangeSubscriptionRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="ChangeSubscriptionRequest"/> type.
    /// </summary>
    public ChangeSubscriptionRequest(int incomingRequestId, SubscriptionUpdate subscriptionUpdate,
      long synchronizationId)
      : base(incomingRequestId)
    {
      // Neither argument is checked here; the update may be null.
      this.Update = subscriptionUpdate;
      // The synchronization ID lets the receiver tell which client state this change was based on.
      this.SynchronizationId = synchronizationId;
    }

    /// <summary>
    /// Gets the subscription update.
    /// </summary>
    public SubscriptionUpdate Update { get; }

    /// <summary>
    /// Gets the currently applicable synchronization ID.
    /// </summary>
    public long SynchronizationId { get; }
  }
}
