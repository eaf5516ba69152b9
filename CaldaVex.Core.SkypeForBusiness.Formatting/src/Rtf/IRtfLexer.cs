/*
 * Declares an internal, disposable RTF tokenizer. NextToken advances, optionally skipping text
 * content, and the Current properties describe the token it reached.
 */
using System;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    internal interface IRtfLexer : IDisposable
    {
        RtfTokenType CurrentTokenType { get; }
        string CurrentTokenKey { get; }
        int? CurrentTokenParameter { get; }

        bool NextToken(bool skipTextTokenContent = false);
    }
}
