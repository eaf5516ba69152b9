using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags
{
    /// <summary>
    /// Tracks hashtag changes for one conversation. Flush also reverts, so repeated flushes without
    /// new changes return nothing new.
    /// </summary>
    internal interface IHashtagDelta : IDisposable
    {
        /// <summary>
        /// Raised when the hashtag model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Get any changes that need to be made to the Hashtag Delta since the last call to Flush that still differ from last call to Revert, then call Revert.
        /// </summary>
        /// <returns>
        /// A <see cref="HashtagsUpdate"/> representing any changes that need to be pushed to connected clients.
        /// or an empty list if not found.
        /// </returns>
        HashtagsUpdate Flush();

        /// <summary>
        /// Revert all changes made to the <see cref="Hashtags"/> Model since the last call to Revert, or if Revert has never been called since any
        /// changes ever happened.
        /// </summary>
        void Revert();

        /// <summary>
        /// Do a vertical revert of all changes made to the <see cref="Hashtags"/> model based on a <see cref="HashtagsUpdate"/> that is reflected by Message Service.
        /// </summary>
        /// <param name="hashtagsUpdate">The <see cref="HashtagsUpdate"/> used to reflect the <see cref="Protocol.Model.Conversation.Hashtags"/> </param>
        void Revert(HashtagsUpdate hashtagsUpdate);
    }
}
