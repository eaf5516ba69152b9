/*
 * Client request carrying nothing beyond the request ID except a synchronization ID, the same long
 * value that LogOnRequest and ResumeSessionRequest send.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Join all available desktop groups.
  /// </summary>
  public sealed class SyncDesktopGroupsRequest
    : BaseClientRequest
  {
    public SyncDesktopGroupsRequest(int incomingRequestId, long synchronizationId)
      : base(incomingRequestId)
    {
      this.SynchronizationId = synchronizationId;
    }

    public long SynchronizationId { get; }
  }
}
