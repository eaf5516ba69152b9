/*
 * Turns a FormattedHyperlinkMatch into message parts: the URL passes through the injected
 * IHyperlinkNormalizer, while the text is kept exactly as matched.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public sealed class FormattedHyperlinkMatchProcessor : IMatchProcessor<FormattedHyperlinkMatch>
    {
        private readonly IHyperlinkNormalizer hyperlinkNormalizer;

        public FormattedHyperlinkMatchProcessor(IHyperlinkNormalizer hyperlinkNormalizer)
        {
            AssertionHelper.NotNull(hyperlinkNormalizer, nameof(hyperlinkNormalizer));

            this.hyperlinkNormalizer = hyperlinkNormalizer;
        }

        public IEnumerable<IMessagePart> ProcessMatch(FormattedHyperlinkMatch match)
        {
            AssertionHelper.NotNull(match, nameof(match));

            var normalizedUrl = this.hyperlinkNormalizer.Normalize(match.Url);
            // Each match becomes one HyperlinkMessagePart; where AnchorLinkMatcher copied the raw
            // URL into an empty Text, the shown text and the normalized URL can differ.
            return new HyperlinkMessagePart(match.Text, normalizedUrl).ToEnumerable();
        }
    }
}
