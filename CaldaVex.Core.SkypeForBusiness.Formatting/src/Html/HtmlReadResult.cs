/*
 * Holds what an HTML message parser read: the HTML parts in order and whether the message is an
 * alert.
 */
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HtmlReadResult
    {
        public HtmlReadResult(IEnumerable<IHtmlMessagePart> htmlMessageParts, bool isAlert)
        {
            // The parts sequence must be non-null and is stored as the given reference.
            AssertionHelper.NotNull(htmlMessageParts, nameof(htmlMessageParts));

            HtmlMessageParts = htmlMessageParts;
            IsAlert = isAlert;
        }

        public IEnumerable<IHtmlMessagePart> HtmlMessageParts { get; }
        public bool IsAlert { get; }
    }
}
