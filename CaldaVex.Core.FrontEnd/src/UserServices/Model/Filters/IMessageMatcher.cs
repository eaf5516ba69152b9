namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;

    using Messages;

    /// <summary>
    /// Decides which messages belong to a filter. Reconfigured means earlier results may be stale
    /// and the matches should be worked out again.
    /// </summary>
    internal interface IMessageMatcher : IDisposable
    {
        /// <summary>
        /// Occurs when the definition of the message matcher changes.
        event EventHandler<EventArgs> Reconfigured;

        /// <summary>
        /// Determines whether the given message matches the current filter.
        /// <param name="conversationId">The connector conversation ID for the specified message.</param>
        /// <param name="message">The message to check for inclusion against the filter.</param>
        /// <returns>True if the given message is considered to be a match for the filter, otherwise false.</returns>
        bool IsMatch(string conversationId, ConversationMessageItem message);

        /// <summary>
        /// Determines whether messages containing the specified conversation should be included.
        /// <param name="conversationId">The ID of the conversation.</param>
        /// <returns>True if messages from the conversation may be included.</returns>
        bool IsMatch(string conversationId);
    }
}
