using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="IMessagePartParser"/> which can delegate to a collection of other
    /// parsers in order to parse content.
    /// </summary>
    public sealed class CompositeMessagePartParser : AbstractMessageParser
    {
        /// <summary>
        /// Initializes a new <see cref="CompositeMessagePartParser"/> instance with the specified
        /// <paramref name="parsers"/>.
        /// </summary>
        /// <param name="parsers">The collection of parsers to use to parse newly created
        /// plain text message parts.
        /// </param>
        public CompositeMessagePartParser(IEnumerable<IMessagePartParser> parsers)
            : base(parsers)
        {
        }
    }
}
