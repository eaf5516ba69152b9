namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using System;

    /// <summary>
    /// Reads an RTF document token by token. For the entire grammar see
    /// http://msdn.microsoft.com/en-us/library/aa140277(v=office.10).aspx. 
    /// </summary>
    public interface IRtfReader : IDisposable
    {
        /// <summary>
        /// Gets the current token's type.
        /// </summary>
        RtfTokenType CurrentTokenType { get; }

        /// <summary>
        /// Gets the current token's key. It defines which instruction or data we're
        /// dealing with, and is the same across all instances of a particular
        /// instruction type.
        /// </summary>
        string CurrentTokenKey { get; }

        /// <summary>
        /// Gets the current token's parameter, if any. It carries well, the parameter,
        /// but it depends on the instruction type or data being represented.
        /// </summary>
        int? CurrentTokenParameter { get; }

        /// <summary>
        /// Gets a value indicating whether the current token is the first
        /// one in its current group. New groups begin with a brace.
        /// </summary>
        bool IsFirstTokenInGroup { get; }

        /// <summary>
        /// Reads the next token in the underlying RTF document, storing the new
        /// token in the "current" read-only properties.
        /// </summary>
        /// <returns>True if the end of the RTF document hasn't been reached; otherwise, false.</returns>
        bool ReadNextToken();

        /// <summary>
        /// Reads the RTF document until the current group ends, also reading the end brace.
        /// </summary>
        void ReadCurrentGroupToEnd();

        /// <summary>
        /// Reads and builds up a string of all text encountered before the current group's end brace.
        /// </summary>
        string ReadTextInCurrentGroupToEnd();

        /// <summary>
        /// Processes the font table, which is very special type of "nested" token.
        /// </summary>
        void ProcessFontTable();

        /// <summary>
        /// Read through a remainder of a text block and return all text that was
        /// encountered before another token was reached.
        /// </summary>
        /// <returns>The remainder of a \par block.</returns>
        string ReadTextBlocks();
    }
}
