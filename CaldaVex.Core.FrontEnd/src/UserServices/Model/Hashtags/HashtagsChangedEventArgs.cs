/*
 * Carries one hashtag change notification for a conversation: the updates keyed by hashtag name,
 * where HashtagModel supplies count and last-received-time updates, and the names that were
 * removed. Both arguments must be non-null; HashtagModel fills Updates with a case-insensitive
 * dictionary.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    /// <summary>
    /// Information on the event 'hashtags have changed in a conversation'.
    /// </summary>
    internal sealed class HashtagsChangedEventArgs : EventArgs
    {
        public HashtagsChangedEventArgs(IDictionary<string, IEnumerable<AbstractHashtagUpdate>> updates, IEnumerable<string> removedHashtags)
        {
            AssertionHelper.NotNull(updates, "updates");
            AssertionHelper.NotNull(removedHashtags, "removedHashtags");

            Updates = updates;
            RemovedHashtags = removedHashtags;
        }

        public IDictionary<string, IEnumerable<AbstractHashtagUpdate>> Updates { get; }

        public IEnumerable<string> RemovedHashtags { get; }
    }
}
