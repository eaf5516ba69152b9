using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides the ability to process <see cref="System.String"/> matches and create emoji
    /// <see cref="IMessagePart"/>s.
    /// </summary>
    public sealed class EmojiMatchProcessor : IMatchProcessor<string>
    {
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
            // The match text becomes a single emoji part as it stands; no lookup or validation
            // happens here, and a null match is handed straight to EmojiMessagePart.
            return new EmojiMessagePart(match).ToEnumerable();
        }
    }
}
