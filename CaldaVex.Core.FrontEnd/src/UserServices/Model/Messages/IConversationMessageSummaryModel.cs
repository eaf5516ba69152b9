namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using System;

    /// <summary>
    /// An in-memory representation of the summary status of a conversation.
    /// It is used to display information in a client containing a summary about the
    /// status of a conversation, for example its most recent message.
    internal interface IConversationMessageSummaryModel : IDisposable
    {
        /// <summary>
        /// Occurs when any of the conversation summary properties change.
        event EventHandler<EventArgs> PropertiesChanged;

        /// <summary>
        /// Gets the id of the conversation.
        string ConversationId { get; }

        /// <summary>
        /// Gets the text of the last message sent by any user.
        string LastMessageText { get; }

        /// <summary>
        /// Gets the id of the person who sent the last message.
        string LastMessageSenderId { get; }

        /// <summary>
        /// Gets the alias of the person who sent the last message.
        /// Returns the same value as <see cref="LastMessageSenderId"/> if the alias was not
        /// provided.
        string LastMessageSenderAlias { get; }

        /// <summary>
        /// Gets the timestamp of the last message sent by any user.
        DateTimeOffset LastMessageTimestamp { get; }
    }
}
