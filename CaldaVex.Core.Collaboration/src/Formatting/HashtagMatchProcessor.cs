using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides the ability to process hashtag matches and rebuilt the hashtag into a
    /// <see cref="HashtagMessagePart" /> instance.
    /// </summary>
    public sealed class HashtagMatchProcessor : IMatchProcessor<string>
    {
        /// <summary>
        /// Processes the specified match and returns a sequence of <see cref="IMessagePart"/>
        /// instances.
        /// </summary>
        /// <param name="match">The <see cref="String" /> match to process.</param>
        /// <returns>
        /// A collection of <see cref="IMessagePart" />s created for the specified
        /// <paramref name="match" />.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="match" /> is null.</exception>
        public IEnumerable<IMessagePart> ProcessMatch(string match)
        {
            AssertionHelper.NotNull(match, "match");

            // The match still carries its leading hash character as HashtagMatcher returns it;
            // nothing is stripped here. Null is rejected above, while an empty string is passed on
            // as it is.
            return new HashtagMessagePart(match).ToEnumerable();
        }
    }
}
