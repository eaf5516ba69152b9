/*
 * Builds an RTF reader over a whole document held in a string.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Common.Runtime;
    using System.IO;

    public sealed class RtfReaderFactory : IRtfReaderFactory
    {
        public IRtfReader CreateReader(string rtfDocument)
        {
            AssertionHelper.NotNull(rtfDocument, nameof(rtfDocument));
            // Each call gets its own string reader, lexer and reader. Disposing the reader also
            // disposes the lexer.
            return new RtfReader(new RtfLexer(new StringReader(rtfDocument)));
        }
    }
}
