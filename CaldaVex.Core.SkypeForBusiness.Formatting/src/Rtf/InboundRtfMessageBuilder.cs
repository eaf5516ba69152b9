/*
 * Collects the pieces of an incoming RTF message through Append and Set calls and turns them into
 * an RtfMessage when Result is read. Text, line breaks and tabs go into a string buffer. A
 * hyperlink, a download placeholder, a story title or a sender alias first flushes that buffer as
 * a text part, which keeps everything in order. Placeholders are numbered as they are appended,
 * and the file details for each number may arrive before or after, because the two are matched
 * only when Result is built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    internal sealed class InboundRtfMessageBuilder : IInboundRtfMessageBuilder
    {
        private readonly StringBuilder currentTextStringBuilder = new StringBuilder();
        private readonly IList<IAccumulatableInboundRtfMessagePart> accumulatedMessageParts = new List<IAccumulatableInboundRtfMessagePart>();
        /// <summary>
        /// Keyed by placeholder ID; a later call for the same ID overwrites the earlier file
        /// details.
        /// </summary>
        private readonly IDictionary<int, RtfMessageDownloadableFileInfo> downloadableFileInfoByMessagePartPlaceholderId = new Dictionary<int, RtfMessageDownloadableFileInfo>();

        /// <summary>
        /// Next placeholder ID: the first placeholder gets 0, the second gets 1, and so on.
        /// </summary>
        private int downloadLinkCount;
        private bool isAlert;
        private string senderAlias;

        public RtfMessage Result
        {
            get
            {
                // The unflushed buffer is included with trailing whitespace trimmed but is not
                // stored, so reading Result twice gives the same content and later appends still
                // work.
                var allAccumulatableMessageParts = GetCurrentAccumulatedMessageParts();
                return ConvertToMessage(allAccumulatableMessageParts);
            }
        }

        public void AppendText(string text)
        {
            AssertionHelper.NotNull(text, nameof(text));

            this.currentTextStringBuilder.Append(text);
        }

        public void AppendLine()
        {
            this.currentTextStringBuilder.AppendLine();
        }

        public void AppendTab()
        {
            this.currentTextStringBuilder.Append("\t");
        }

        public void AppendHyperlink(string url, string text)
        {
            AssertionHelper.NotNull(text, nameof(text));
            AssertionHelper.NotNull(url, nameof(url));

            FlushCurrentTrailingTextToMessagePart();
            this.accumulatedMessageParts.Add(new RtfHyperlinkMessagePart(text, url));
        }

        public void AppendDownloadLinkPlaceholder()
        {
            FlushCurrentTrailingTextToMessagePart();
            this.accumulatedMessageParts.Add(new RtfDownloadLinkPlaceholderMessagePart(this.downloadLinkCount));
            this.downloadLinkCount++;
        }

        public void AppendStoryTitle(string storyTitle)
        {
            AssertionHelper.NotNull(storyTitle, nameof(storyTitle));

            FlushCurrentTrailingTextToMessagePart();
            this.accumulatedMessageParts.Add(new RtfStoryTitleMessagePart(storyTitle));
        }

        public void AddDownloadableFileInfo(int messagePartPlaceholderId, string fileName, long fileSizeBytes, string fileId)
        {
            AssertionHelper.InRange(int.MaxValue, messagePartPlaceholderId, nameof(messagePartPlaceholderId));
            AssertionHelper.NotNull(fileId, nameof(fileId));
            AssertionHelper.NotNull(fileName, nameof(fileName));
            AssertionHelper.InRange(long.MaxValue, fileSizeBytes, nameof(fileSizeBytes));

            // Details are only stored here; a placeholder that has no entry when Result is read is
            // dropped from the message.
            this.downloadableFileInfoByMessagePartPlaceholderId[messagePartPlaceholderId] = new RtfMessageDownloadableFileInfo(messagePartPlaceholderId, fileName, fileSizeBytes, fileId);
        }

        public void SetSenderAlias(string senderAlias)
        {
            AssertionHelper.NotNull(senderAlias, nameof(senderAlias));

            FlushCurrentTrailingTextToMessagePart();
            this.senderAlias = senderAlias;
        }

        public void SetAsAlert()
        {
            // Once set, the flag cannot be cleared.
            this.isAlert = true;
        }

        private RtfMessage ConvertToMessage(IEnumerable<IAccumulatableInboundRtfMessagePart> accumulatableMessageParts)
        {
            AssertionHelper.NotNull(accumulatableMessageParts, nameof(accumulatableMessageParts));

            var messageParts = new List<IRtfMessagePart>();
            var downloadableFileInfo = new List<RtfMessageDownloadableFileInfo>();
            var storyTitle = string.Empty;

            // Holds the latest text part not yet emitted; it is added when the next text or
            // structural part arrives, so text parts stay separate and in order rather than being
            // merged.
            RtfTextMessagePart rtfTextMessagePart = null;
            foreach (var accumulatableMessagePart in accumulatableMessageParts)
            {
                // This test must come before the IRtfMessagePart test: RtfTextMessagePart is
                // itself an IRtfMessagePart and would otherwise be emitted at once, skipping the
                // whitespace check at the end.
                if (accumulatableMessagePart is RtfTextMessagePart newRtfTextMessagePart)
                {
                    if(rtfTextMessagePart != null)
                    {
                        messageParts.Add(rtfTextMessagePart);
                    }

                    rtfTextMessagePart = newRtfTextMessagePart;
                }
                else if(accumulatableMessagePart is IRtfMessagePart rtfMessagePart)
                {
                    if(rtfTextMessagePart != null)
                    {
                        messageParts.Add(rtfTextMessagePart);
                        rtfTextMessagePart = null;
                    }
                    messageParts.Add(rtfMessagePart);
                }
                else if (accumulatableMessagePart is RtfDownloadLinkPlaceholderMessagePart downloadLinkMessagePartPlaceholder)
                {
                    var placeholderId = downloadLinkMessagePartPlaceholder.Id;
                    // An unresolved placeholder is skipped before the pending text is emitted, so
                    // that text stays pending as if the placeholder were absent.
                    if (!this.downloadableFileInfoByMessagePartPlaceholderId.ContainsKey(placeholderId))
                    {
                        continue;
                    }

                    if(rtfTextMessagePart != null)
                    {
                        messageParts.Add(rtfTextMessagePart);
                        rtfTextMessagePart = null;
                    }

                    var fileInfo = this.downloadableFileInfoByMessagePartPlaceholderId[placeholderId];
                    messageParts.Add(new RtfDownloadLinkMessagePart(fileInfo.FileName,
                        fileInfo.FileSizeBytes, fileInfo.FileId));

                    // Each resolved placeholder also adds its file details to the message's file
                    // list, in the order the placeholders were appended.
                    downloadableFileInfo.Add(fileInfo);
                }
                else if (accumulatableMessagePart is RtfStoryTitleMessagePart rtfStoryTitleMessagePart)
                {
                    // A story title adds no part of its own; if several were appended the last one
                    // wins, and with none the title is the empty string.
                    storyTitle = rtfStoryTitleMessagePart.StoryTitle;
                }
            }

            // Only the final pending text part is checked. For example, AppendText("  ") followed
            // by SetSenderAlias flushes an untrimmed "  " part, and that part is dropped here
            // unless something else follows it.
            if (!string.IsNullOrWhiteSpace(rtfTextMessagePart?.Text))
            {
                messageParts.Add(rtfTextMessagePart);
            }

            return new RtfMessage(messageParts, downloadableFileInfo, this.isAlert, storyTitle, senderAlias);
        }

        private IEnumerable<IAccumulatableInboundRtfMessagePart> GetCurrentAccumulatedMessageParts()
        {
            // Trimmed here because nothing follows this text, whereas a flush keeps whitespace
            // that separates text from the next part.
            var currentTrailingTextMessagePart = GetTrailingTextMessagePart(ignoreTrailingWhitespace: true);

            var trailingMessageParts = currentTrailingTextMessagePart == null
                ? Enumerable.Empty<IAccumulatableInboundRtfMessagePart>()
                : currentTrailingTextMessagePart.ToEnumerable<IAccumulatableInboundRtfMessagePart>();

            return this.accumulatedMessageParts.Concat(trailingMessageParts);
        }

        private void FlushCurrentTrailingTextToMessagePart()
        {
            var trailingTextMessagePart = GetTrailingTextMessagePart(ignoreTrailingWhitespace: false);
            if (trailingTextMessagePart != null)
            {
                this.accumulatedMessageParts.Add(trailingTextMessagePart);
            }

            // Cleared even when nothing was flushed, so the buffer is always empty after a
            // structural call.
            this.currentTextStringBuilder.Clear();
        }

        private RtfTextMessagePart GetTrailingTextMessagePart(bool ignoreTrailingWhitespace)
        {
            var currentTrailingText = this.currentTextStringBuilder.ToString();
            if (ignoreTrailingWhitespace)
            {
                currentTrailingText = currentTrailingText.TrimEnd();
            }
            return currentTrailingText.Length > 0
                ? new RtfTextMessagePart(currentTrailingText)
                : null;
        }
    }
}
