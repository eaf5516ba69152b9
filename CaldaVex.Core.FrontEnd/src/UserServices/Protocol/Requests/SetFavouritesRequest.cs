/*
 * Client request that sets favourite status for several chats at once. Each key is a chat ID
 * mapped to its new boolean status, and the dictionary is stored unchecked.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Set Favourites.
  /// </summary>
  public sealed class SetFavouritesRequest
    : BaseClientRequest
  {
    public SetFavouritesRequest(int incomingRequestId, IDictionary<string, bool>  chatIdsToNewStatuses)
      : base(incomingRequestId)
    {
      this.ChatIdsToNewStatuses = chatIdsToNewStatuses;
    }
    
    public IDictionary<string, bool> ChatIdsToNewStatuses { get; }
  }
}
