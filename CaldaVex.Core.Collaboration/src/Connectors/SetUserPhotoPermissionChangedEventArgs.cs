/*
 * Event data holding a single flag for whether the user may now set their photo.
 */
using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class SetUserPhotoPermissionChangedEventArgs : EventArgs
   {
      public SetUserPhotoPermissionChangedEventArgs(bool canSetUserPhoto)
      {
         CanSetUserPhoto = canSetUserPhoto;
      }

      public bool CanSetUserPhoto { get; }
   }
}
