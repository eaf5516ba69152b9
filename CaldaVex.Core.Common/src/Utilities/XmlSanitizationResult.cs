using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// A string stripped of the characters that XML does not allow, with the characters removed.
    /// </summary>
    public sealed class XmlSanitizationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSanitizationResult"/> class.
        /// </summary>
        /// <param name="sanitizedXml">The stripped string.</param>
        /// <param name="invalidCharacters">The characters removed, as code points (such as <c>U+0001</c>), in order.</param>
        public XmlSanitizationResult(string sanitizedXml, IEnumerable<string> invalidCharacters)
        {
            SanitizedXml = sanitizedXml;
            InvalidCharacters = invalidCharacters.ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the stripped string.
        /// </summary>
        public string SanitizedXml { get; }

        /// <summary>
        /// Gets the characters removed, as code points, in order.
        /// </summary>
        public IReadOnlyList<string> InvalidCharacters { get; }
    }
}
