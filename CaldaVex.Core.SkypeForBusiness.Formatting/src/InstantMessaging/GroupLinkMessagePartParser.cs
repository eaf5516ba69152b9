/*
 * Finds HTML anchors whose href uses the ma-chan scheme and turns each one into a group-link part.
 * The base parser keeps the text around each anchor as plain-text parts.
 */
using System.Text.RegularExpressions;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class GroupLinkMessagePartParser : AbstractMessagePartParser
    {
        /// <summary>
        /// Matching is case-sensitive. The URI needs a host, then a slash and a segment of
        /// lowercase letters, digits or hyphens, and the lazy name group stops at the first closing
        /// tag.
        /// </summary>
        private const string GroupLinkPattern = "<a\\shref=\"(?<GroupUri>ma-chan://[^/]+/[a-z0-9-]+)\">(?<GroupName>.*?)</a>";

        public GroupLinkMessagePartParser()
            : base(pattern: GroupLinkPattern, ignoreCase: false)
        { }

        protected override void Evaluate(Match match, ParserContext context)
        {
            AssertionHelper.NotNull(match, "match");
            AssertionHelper.NotNull(context, "context");

            int matchIndex = match.Index;
            int matchLength = match.Length;
            string groupId = match.Groups["GroupUri"].Value;

            // Flushes the text between the previous match and this one before the link is added,
            // which keeps parts in source order.
            ProcessPreviousPlainText(matchIndex, context);

            context.Parts.Add(new GroupLinkMessagePart(groupName: match.Groups["GroupName"].Value, groupId: groupId));
            // Recording the end lets the next flush start right after this anchor; a match at
            // index 5 of length 40 sets it to 45.
            context.EndOfLastMatch = matchIndex + matchLength;
        }
    }
}
