namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    internal static class RtfMessageConstants
    {
        public const string UnicodeKeyword = "u";

        public const string FontTableKeyword = "fonttbl";

        public const string ColorTableKeyword = "colortbl";

        public const string StyleSheetKeyword = "stylesheet";

        public const string FieldKeyword = "field";

        public const string LineKeyword = "line";

        public const string TabKeyword = "tab";

        /// <summary>
        /// Also known as a block.
        /// </summary>
        public const string ParagraphKeyword = "par";

        public const string LyncPictureKeyword = "lyncpict";  // downloaded files

        public const string LyncFlagsKeyword = "lyncflags";  // ties a download link to the downloaded image or file or cancellation message

        public const string LyncAlertKeywordIm = "lyncimimportant"; // alerts to red text

        public const string LyncStoryTitle = "lyncstorytitle"; // bolded text preceding the actual message IM

        public const string FieldInstructionKeyword = "fldinst";

        public const string FieldResultKeyword = "fldrslt";

        public const string HyperlinkFieldInstruction = "HYPERLINK";

        public const char DoubleQuoteCharacter = '"';

        // <file0={0},file1={0},...,fileN={0}>, where {0} = 
        // objectID:rawFilename:originalFilename:dataSize, and rawFilename and
        // originalFilename are equal in this scenario
        // ex: <file0=9:nicelittlekitty.jpg:nicelittlekitty.jpg:30956>
        public const string FileInfoPrefix = "<file";

        public const char FileInfoSuffix = '>';

        /// <summary>
        /// Splits an entry's key (file index) from its value.
        /// </summary>
        public const char FileInfoDelimeter = '=';

        /// <summary>
        /// Splits the value into objectID, rawFilename, originalFilename and dataSize, in that
        /// order.
        /// </summary>
        public const char FileInfoPartsDelimeter = ':';

        // used for splitting one file info "flag" from another, more than one
        // is possible since it's embedded within a group
        public const string FileInfoSeparator = ",file";

        // fonttbl
        public const string FontId = "f";

        public const string FontType = "fcharset";

        // used to place an in-dialog alias (similar to the <dialoguser> block)
        public const string AliasInstruction = "senderalias";

        /// <summary>
        /// Marks a group whose text is skipped when reading, such as the colon after a sender
        /// alias.
        /// </summary>
        public const string IgnoreInstruction = "mlignore";
    }
}
