namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using Messages;

    /// <summary>
    /// Checks one message for a mention of a user; used by the mention filter.
    /// </summary>
    internal interface IMentionMatcher
    {
        /// <summary>
        /// Determines whether the given message contains a mention to the given user.
        /// <param name="userId">The identifier of the user to look for messages containing a mention of.</param>
        /// <param name="message">The message to parse.</param>
        /// <returns>They boolean result of the query.</returns>
        bool ContainsMention(string userId, ConversationMessageItem message);
    }
}
