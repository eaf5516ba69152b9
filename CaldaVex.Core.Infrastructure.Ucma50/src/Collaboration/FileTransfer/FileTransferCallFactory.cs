/*
 * Call factory for the "data" media type that builds a FileTransferCall on the context's
 * conversation, whatever media types are passed to Create.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal sealed class FileTransferCallFactory : CallFactory
    {
        public override Collection<String> MediaTypes
        {
            get
            {
                // A new collection is built on every read.
                return new Collection<String> { "data" };
            }
        }

        public override Object Create(IEnumerable<String> mediaTypes, FactoryContext context)
        {
            return new FileTransferCall(context.Conversation);
        }
    }
}
