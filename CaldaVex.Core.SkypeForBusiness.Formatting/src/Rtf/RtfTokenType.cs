namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Defines the possible types of an RTF token. Note that this is incomplete.
    /// </summary>
    public enum RtfTokenType
    {
        None = 0,

        Keyword,

        ExtensionKeyword,

        Control,

        Space,

        /// <summary>
        /// Plain text with no markup or other instruction.
        /// </summary>
        Text,

        /// <summary>
        /// Text written as an escape rather than literally, such as a Unicode keyword.
        /// </summary>
        EncodedText,

        /// <summary>
        /// Reported once the document has no more tokens.
        /// </summary>
        End,
        GroupStart,
        GroupEnd
    }
}
