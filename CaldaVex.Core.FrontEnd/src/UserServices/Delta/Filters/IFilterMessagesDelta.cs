using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Filters
{
    /// <summary>
    /// Tracks a filter's messages. Flush returns the filtered items to insert into the model, not
    /// only the items to push.
    /// </summary>
    internal interface IFilterMessagesDelta : IDisposable
    {
        /// <summary>
        /// Occurs when the underlying model has been changed.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Flush any changes made since the last flush so that can be pushed to any connected clients and returns the IDs of
        /// the messages to be inserted into the model.
        /// </summary>
        IEnumerable<FilteredItem> Flush();
    }
}
