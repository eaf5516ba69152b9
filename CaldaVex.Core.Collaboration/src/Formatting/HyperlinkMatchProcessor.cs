using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="IMatchProcessor{T}"/> which can create
    /// <see cref="IMessagePart"/> instances from a <see cref="System.String"/> hyperlink match.
    /// </summary>
    public sealed class HyperlinkMatchProcessor : IMatchProcessor<string>
    {
        private readonly IHyperlinkNormalizer hyperlinkNormalizer;

        /// <summary>
        /// Initializes a new <see cref="HyperlinkMatchProcessor"/> using the
        /// specified <paramref name="hyperlinkNormalizer"/>.
        /// </summary>
        /// <param name="hyperlinkNormalizer">The <see cref="IHyperlinkNormalizer"/>
        /// to use when normalizing hyperlinks.</param>
        public HyperlinkMatchProcessor(IHyperlinkNormalizer hyperlinkNormalizer)
        {
            AssertionHelper.NotNull(hyperlinkNormalizer, "hyperlinkNormalizer");

            this.hyperlinkNormalizer = hyperlinkNormalizer;
        }

        /// <summary>
        /// Processes the specified match and returns a sequence of <see cref="IMessagePart"/>
        /// instances.
        /// </summary>
        /// <param name="match">The <see cref="System.String"/> match to process.</param>
        /// <returns>
        /// A collection of <see cref="IMessagePart"/>s created for the specified
        /// <paramref name="match"/>.
        /// </returns>
        public IEnumerable<IMessagePart> ProcessMatch(string match)
        {
            AssertionHelper.NotNull(match, "match");

            // The normalized form is used for both arguments of the part, so the raw matched text
            // is not kept. What normalization changes depends entirely on the injected
            // IHyperlinkNormalizer.
            string uriString = hyperlinkNormalizer.Normalize(match);
            return new HyperlinkMessagePart(uriString, uriString).ToEnumerable();
        }
    }
}
