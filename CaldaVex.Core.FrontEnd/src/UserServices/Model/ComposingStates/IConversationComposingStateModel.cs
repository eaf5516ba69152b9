namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the users currently composing in one conversation, raising an event on each add and
    /// remove.
    /// </summary>
    internal interface IConversationComposingStateModel : IDisposable
    {
        /// <summary>
        /// Occurs when a user has begun composing a message.
        event EventHandler<ComposingUserChangedEventArgs> ComposingUserAdded;
        /// <summary>
        /// Occurs when a user has stopped composing a message.
        event EventHandler<ComposingUserChangedEventArgs> ComposingUserRemoved;

        /// <summary>
        /// Gets the id of the conversation that this model tracks.
        string ConversationId { get; }

        /// <summary>
        /// Tests if a user is composing a message.
        /// <param name="userId">The id of the user.</param>
        /// <returns>True if the specified user is composing a message, otherwise false.</returns>
        bool IsComposingUser(string userId);

        /// <summary>
        /// Gets the ids of the users that are currently composing a message in this conversation.
        IEnumerable<string> ComposingUsers { get; }
    }
}
