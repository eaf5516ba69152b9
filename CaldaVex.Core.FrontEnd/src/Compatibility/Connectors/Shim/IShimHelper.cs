/*
 * Base contract for shim helpers: a single ChatEventAdded event, typed like IConnector's.
 */
using System;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimHelper
    {
        event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;
    }
}
