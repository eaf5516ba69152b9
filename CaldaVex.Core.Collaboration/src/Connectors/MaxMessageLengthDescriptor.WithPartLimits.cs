using JetBrains.Annotations;
using CaldaVex.Core.Common.Optional;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Identifies the maximum length of a message and its applicability.
    /// </summary>
    public sealed class MaxMessageLengthDescriptor
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="MaxMessageLengthDescriptor" /> class.
        /// </summary>
        /// <param name="maxTotalMessageLength">Maximum length of the total message.</param>
        /// <param name="messageContentLengthLimit">Maximum length of the message content.</param>
        /// <param name="storyContentLengthLimit">Maximum length of the story content.</param>
        /// <param name="storyTitleLengthLimit">Maximum length of the story title.</param>
        public MaxMessageLengthDescriptor(
            int maxTotalMessageLength,
            Optional<int> messageContentLengthLimit,
            Optional<int> storyContentLengthLimit,
            Optional<int> storyTitleLengthLimit)
        {
            // The total limit is a plain int and always set, while the per-part limits are
            // Optional; an empty Optional means that part has no limit of its own beyond the
            // total.
            MaxTotalMessageLength = maxTotalMessageLength;
            // Content, story content and story title limits line up with the MessageTooLong,
            // StoryContentTooLong and StoryTitleTooLong send failure reasons.
            MessageContentLengthLimit = messageContentLengthLimit;
            StoryContentLengthLimit = storyContentLengthLimit;
            StoryTitleLengthLimit = storyTitleLengthLimit;
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Gets the maximum length of the total message.
        /// </summary>
        public int MaxTotalMessageLength { get; }

        /// <summary>
        ///     Gets the maximum length of the message content.
        /// </summary>
        /// <value>
        ///     Maximum length of the message content.
        /// </value>
        public Optional<int> MessageContentLengthLimit { get; }

        /// <summary>
        ///     Gets the maximum length of the story content.
        /// </summary>
        /// <value>
        ///     Maximum length of the story content.
        /// </value>
        public Optional<int> StoryContentLengthLimit { get; }

        /// <summary>
        ///     Gets the maximum length of the story title.
        /// </summary>
        /// <value>
        ///     Maximum length of the story title.
        /// </value>
        public Optional<int> StoryTitleLengthLimit { get; }

        #endregion
    }
}
