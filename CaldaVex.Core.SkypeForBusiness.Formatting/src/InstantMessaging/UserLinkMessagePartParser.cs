/*
 * Finds user links written as <a href="sip:...@...">name</a> in plain text and turns each one into
 * a UserLinkMessagePart, leaving the text around the matches to the base parser.
 */
using System;
using System.Text.RegularExpressions;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    /// <summary>
    ///     An implementation of <see cref="IMessagePartParser"/> that can find user links within plain text.
    /// </summary>
    public sealed class UserLinkMessagePartParser : AbstractMessagePartParser
    {
        /// <summary>
        /// Lazy quantifiers keep each match to one link; the URI must start with sip: and contain
        /// an @, exactly one whitespace character separates a and href, and the name may be empty,
        /// so &lt;a href="sip:ann@host"&gt;Ann&lt;/a&gt; gives UserUri sip:ann@host and UserName
        /// Ann.
        /// </summary>
        private const string UserLinkPattern = "<a\\shref=\"(?<UserUri>sip:.+?@.+?)\">(?<UserName>.*?)</a>";

        public UserLinkMessagePartParser()
            : base(UserLinkPattern, true)
        {
        }

        protected override void Evaluate(Match match, ParserContext context)
        {
            AssertionHelper.NotNull(match, "match");
            AssertionHelper.NotNull(context, "context");

            int matchIndex = match.Index;
            int matchLength = match.Length;

            string userId = match.Groups["UserUri"].Value;

            // Called before the link part is added so that any plain text preceding the match is
            // processed first and parts stay in order.
            ProcessPreviousPlainText(matchIndex, context);

            context.Parts.Add(new UserLinkMessagePart(match.Groups["UserName"].Value, userId));

            // Marks where the next plain text begins, just past the closing </a>.
            context.EndOfLastMatch = matchIndex + matchLength;
        }
    }
}
