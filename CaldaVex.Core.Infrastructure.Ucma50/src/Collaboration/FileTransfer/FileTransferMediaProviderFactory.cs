/*
 * Hooks file-transfer support into the platform's media-provider mechanism. It advertises one
 * media type, "data", and builds a new FileTransferMediaProvider on every Create call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
   internal sealed class FileTransferMediaProviderFactory : MediaProviderFactory
   {
      private static readonly Collection<string> StaticSupportedMediaTypes = new Collection<string>
      {
         "data"
      };

      public override Collection<string> MediaTypes
      {
         get
         {
            return StaticSupportedMediaTypes;
         }
      }

      /// <summary>
      /// The requested media types and the context are ignored.
      /// </summary>
      public override object Create(IEnumerable<string> mediaTypes, FactoryContext context)
      {
         return new FileTransferMediaProvider();
      }
   }

}
