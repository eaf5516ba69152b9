namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    using System;
    using System.Collections.Generic;

    internal interface IHashtagModel : IDisposable
    {
        /// <summary>
        /// Occurs when a hashtag has been either added or removed.
        event EventHandler<HashtagsChangedEventArgs> HashtagsChanged;

        /// <summary>
        /// Gets a collection of the hashtags that exist in this conversation, keyed by hashtag.
        IDictionary<string, Hashtag> HashtagsByName { get; }

        /// <summary>
        /// Gets the connector id of the conversation this model represents.
        string ConversationId { get; }

    }
}
