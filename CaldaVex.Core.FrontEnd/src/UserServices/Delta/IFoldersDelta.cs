/*
 * A delta over Folder data with the same DeltaChanged, Flush and Revert shape as the other deltas
 * here; Flush yields Folder items.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    internal interface IFoldersDelta : IDisposable
    {
        event EventHandler<EventArgs> DeltaChanged;

        IEnumerable<Folder> Flush();

        void Revert();

    }
}
