namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;
    using System.Collections.Generic;

    using Messages;

    /// <summary>
    /// Gathers messages that match a filter from many conversations into one list.
    /// </summary>
    internal interface IFilterMessagesModel : IMessagesModel<FilteredItem, FilterMessagesModelState>, IDisposable
    {
        /// <summary>
        /// Gets the IDs of all the conversations whose messages have been added to the filter.
        IEnumerable<string> GetConversations();

        /// <summary>
        /// Gets the text of the most recent message that originated from a remote session.
        /// <param name="sessionStateModel">The model that represents the session state of the LocalUser.</param>
        /// <returns>The message text, or null if no messages have been received from any remote sessions.</returns>
        FilteredItem GetMostRecentRemoteMessage(ISessionStateModel sessionStateModel);
    }
}
