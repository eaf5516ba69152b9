using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// This is used by the client to resume a new session, or to request a synch of state if its existing session becomes lost.
  /// </summary>
  public sealed class ResumeSessionRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="ResumeSessionRequest"/> type.
    /// </summary>
    public ResumeSessionRequest(int incomingRequestId, string sessionId, bool revertDelta, SubscriptionUpdate subscriptionUpdate, long synchronizationId)
      : base(incomingRequestId)
    {
      this.SessionId = sessionId;
      // When true, the pending delta is left out of the resynchronization.
      this.RevertDelta = revertDelta;
      // Carries the client's current subscriptions so the new session can restore them.
      this.SubscriptionUpdate = subscriptionUpdate;
      this.SynchronizationId = synchronizationId;
    }

    /// <summary>
    /// Gets the session ID to which to return.
    /// </summary>
    public string SessionId { get; }

    /// <summary>
    /// Gets a value which indicates whether or not the delta should be removed from the re-synchronization.
    /// </summary>
    public bool RevertDelta { get; }

    /// <summary>
    /// Gets the current subscription update.
    /// </summary>
    public SubscriptionUpdate SubscriptionUpdate { get; }

    /// <summary>
    /// Gets the synchronization id.
    /// </summary>
    public long SynchronizationId { get; }
  }
}
