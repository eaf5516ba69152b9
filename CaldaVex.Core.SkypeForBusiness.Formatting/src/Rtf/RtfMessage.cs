using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Encapsulates an RTF message composed of one or more message parts.
    /// </summary>
    public class RtfMessage
    {
        /// <summary>
        /// Initializes a new <see cref="RtfMessage"/> instance with the specified message parts and
        /// downloadable file info.
        /// </summary>
        /// <param name="messageParts">
        /// The message parts which represent the RTF message.
        /// </param>
        /// <param name="downloadableFileInfo">
        /// The downloadable file info associated with <paramref name="messageParts"/>.
        /// </param>
        /// <param name="isAlert">
        /// <c>True</c> if this message is an alert, otherwise <c>false</c>.
        /// </param>
        /// <param name="storyTitle">
        /// The story title (optional).
        /// </param>
        /// <param name="senderAlias">
        /// The sender alias (optional).
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="messageParts"/> or <paramref name="downloadableFileInfo"/> are null references.
        /// </exception>
        public RtfMessage(IEnumerable<IRtfMessagePart> messageParts,
            IEnumerable<RtfMessageDownloadableFileInfo> downloadableFileInfo,
            bool isAlert, string storyTitle, string senderAlias)
        {
            // Validate parameters
            AssertionHelper.NotNull(messageParts, "messageParts");
            AssertionHelper.NotNull(downloadableFileInfo, "downloadableFileInfo");

            // The enumerables are stored as given, without a copy, so a lazy source is enumerated
            // again each time it is read.
            MessageParts = messageParts;
            DownloadableFileInfo = downloadableFileInfo;
            IsAlert = isAlert;
            // The title and alias may be null; they are not validated.
            StoryTitle = storyTitle;
            SenderAlias = senderAlias;
        }

        /// <summary>
        /// Gets a value indicating whether this message is an alert.
        /// </summary>
        public bool IsAlert { get; }

        /// <summary>
        /// Gets the story title.
        /// </summary>
        public string StoryTitle { get; }

        /// <summary>
        /// Gets the sender alias.
        /// </summary>
        public string SenderAlias { get; }

        /// <summary>
        /// Gets the message parts which compose this RTF message.
        /// </summary>
        public IEnumerable<IRtfMessagePart> MessageParts { get; }

        /// <summary>
        /// Gets the info regarding downloadable files associated with this RTF message.
        /// </summary>
        public IEnumerable<RtfMessageDownloadableFileInfo> DownloadableFileInfo { get; }

        /// <summary>
        /// Gets a human-readable string representation of this object.
        /// </summary>
        /// <returns>
        /// The human-readable string representation of this object.
        /// </returns>
        public override string ToString()
        {
            // ToString enumerates both sequences. The story title and the alert flag are not shown
            // in it.
            return "[RTF Message: Parts='" +
                (MessageParts.Any() ? string.Join<IRtfMessagePart>(", ", MessageParts) : "<none>") +
                "', File Info='" +
                (DownloadableFileInfo.Any()
                    ? string.Join<RtfMessageDownloadableFileInfo>(", ", DownloadableFileInfo)
                    : "<none>") +
                "', Sender Alias='" + (SenderAlias ?? "<none>") +
                "']";
        }
    }
}
