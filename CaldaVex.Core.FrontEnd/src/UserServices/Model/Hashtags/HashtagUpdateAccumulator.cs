namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    using System;

    /// <summary>
    /// Sums the changes of one hashtag over a batch of added and removed messages before they are
    /// applied to the hashtag model: the net change of the count and the latest time the hashtag
    /// was received, if an added message carried it.
    /// </summary>
    internal sealed class HashtagUpdateAccumulator
    {
        /// <summary>
        /// Gets or sets the net change of the number of messages carrying the hashtag.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the latest time the hashtag was received, or <see langword="null" /> when
        /// only removed messages carried it.
        /// </summary>
        public DateTimeOffset? LastReceivedTime { get; set; }
    }
}
