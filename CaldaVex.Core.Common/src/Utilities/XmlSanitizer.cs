using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Checks strings for characters that XML 1.0 does not allow (control characters, lone
    /// surrogates, U+FFFE and U+FFFF) and strips them.
    /// </summary>
    public sealed class XmlSanitizer : IXmlSanitizer
    {
        /// <inheritdoc/>
        public bool IsValidXmlString(string input)
        {
            AssertionHelper.NotNull(input, nameof(input));

            for (int i = 0; i < input.Length; i++)
            {
                int width = GetValidCharacterWidth(input, i);
                if (width == 0)
                {
                    return false;
                }

                i += width - 1;
            }

            return true;
        }

        /// <inheritdoc/>
        public XmlSanitizationResult StripInvalidXmlCharacters(string input)
        {
            AssertionHelper.NotNull(input, nameof(input));

            var builder = new StringBuilder(input.Length);
            var invalidCharacters = new List<string>();
            for (int i = 0; i < input.Length; i++)
            {
                int width = GetValidCharacterWidth(input, i);
                if (width == 0)
                {
                    invalidCharacters.Add("U+" + ((int)input[i]).ToString("X4", CultureInfo.InvariantCulture));
                    continue;
                }

                builder.Append(input, i, width);
                i += width - 1;
            }

            return new XmlSanitizationResult(builder.ToString(), invalidCharacters);
        }

        public override string ToString()
        {
            return "[XML Sanitizer]";
        }

        /// <summary>
        /// Gets the number of chars (1, or 2 for a surrogate pair) of the valid character at an index; 0 when it is not valid.
        /// </summary>
        private static int GetValidCharacterWidth(string input, int index)
        {
            char character = input[index];
            if (XmlConvert.IsXmlChar(character))
            {
                return 1;
            }

            if (char.IsHighSurrogate(character) && index + 1 < input.Length && XmlConvert.IsXmlSurrogatePair(input[index + 1], character))
            {
                return 2;
            }

            return 0;
        }
    }
}
