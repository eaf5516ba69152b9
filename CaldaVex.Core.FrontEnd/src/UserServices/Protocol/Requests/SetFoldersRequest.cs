/*
 * Client request carrying the user's complete folder set as one sequence of Folder values. Each
 * folder names its parent folder ID and its child node IDs.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Sets all the folders for a user.
  /// </summary>
  public sealed class SetFoldersRequest
    : BaseClientRequest
  {
    public SetFoldersRequest(int incomingRequestId, System.Collections.Generic.IEnumerable<Folder> folders)
      : base(incomingRequestId)
    {
      this.Folders = folders;
    }

    public System.Collections.Generic.IEnumerable<Folder> Folders { get; }
  }
}
