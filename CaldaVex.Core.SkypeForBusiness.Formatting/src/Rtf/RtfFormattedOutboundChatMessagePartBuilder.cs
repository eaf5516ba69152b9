using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Accumulates <see cref="IRtfMessagePart"/> instances and provides an RTF document from them.
    /// </summary>
    internal sealed class RtfFormattedOutboundChatMessagePartBuilder :
        IMessageBuilder<IRtfMessagePart, string>, IMessagePartAccumulator<IRtfMessagePart>
    {
        /// <summary>
        /// The flags which identify downloadable file info to Lync/Skype for Business.
        /// </summary>
        private readonly IList<string> downloadableFileInfoFlags;

        /// <summary>
        /// The unique ID provider to use.
        /// </summary>
        private readonly IUniqueIdProvider uniqueIdProvider;

        /// <summary>
        /// <c>True</c> if this RTF message instance represents an alert.
        /// </summary>
        private readonly bool isAlert;

        /// <summary>
        /// The current story title RTF included in the stringified RTF produced by this chat message part builder.
        /// </summary>
        private readonly string storyTitle;

        /// <summary>
        /// The accumulated RTF message parts.
        /// </summary>
        private readonly StringBuilder rtfMessageParts;

        /// <summary>
        /// The sender alias RTF included in the stringified RTF produced by this chat message part builder.
        /// </summary>
        private readonly string senderAlias;

        /// <summary>
        /// Initializes a new <see cref="RtfFormattedOutboundChatMessagePartBuilder"/> instance with the
        /// specified parameters.
        /// </summary>
        /// <param name="uniqueIdProvider">
        /// The unique ID provider to use.
        /// </param>
        /// <param name="isAlert">
        /// <c>True</c> if the new accumulator will generate RTF for an alert, otherwise <c>false</c>.
        /// </param>
        /// <param name="storyTitle">
        /// The story title (optional).
        /// </param>
        /// <param name="senderAlias">
        /// The sender alias (optional).
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="uniqueIdProvider"/> is a null reference.
        /// </exception>
        public RtfFormattedOutboundChatMessagePartBuilder(IUniqueIdProvider uniqueIdProvider,
            bool isAlert, string storyTitle, string senderAlias)
        {
            // Validate parameters
            AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");

            this.uniqueIdProvider = uniqueIdProvider;

            // Only non-empty values are escaped; null or empty is stored unchanged, and the result
            // builder later leaves the matching RTF out.
            if (!string.IsNullOrEmpty(storyTitle))
            {
                this.storyTitle = GetRtfUnicodeEscapedString(storyTitle);
            }
            else
            {
                this.storyTitle = storyTitle;
            }

            if (!string.IsNullOrEmpty(senderAlias))
            {
                this.senderAlias = GetRtfUnicodeEscapedString(senderAlias);
            }
            else
            {
                this.senderAlias = senderAlias;
            }

            this.isAlert = isAlert;

            // Initialize the RTF content
            this.downloadableFileInfoFlags = new List<string>();
            this.rtfMessageParts = new StringBuilder();
        }

        /// <summary>
        /// Gets an <see cref="string"/> instance composed of all
        /// <see cref="IRtfMessagePart"/>s added to this accumulator thus far.
        /// </summary>
        public string Result
        {
            // The RTF is rebuilt on every read, so parts added after a read appear in the next
            // one.
            get
            {
                return FormulateResult();
            }
        }

        /// <summary>
        /// Accumulates an <see cref="IRtfMessagePart"/> instance.
        /// </summary>
        /// <param name="messagePart">
        /// The <see cref="IRtfMessagePart"/> to accumulate.
        /// </param>
        /// <returns>
        /// A self-reference to this <see cref="RtfFormattedOutboundChatMessagePartBuilder"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="messagePart"/> is a null reference.
        /// </exception>
        public IMessagePartAccumulator<IRtfMessagePart> Add(IRtfMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            var textMessagePart = messagePart as RtfTextMessagePart;
            if (textMessagePart != null)
            {
                // RTF Unicode requires that the string be prepended by 'lang###' where '###' is an identifier for the
                // code page in which the specified text can be encoded as a sequence of Windows-1252 standard codes.
                // This can be compensated for by encoding the string with Unicode API calls before sending the message
                // from the Communication Bridge to a Lync/Skype for Business client.
                rtfMessageParts.Append(string.Format("\\cf1\\f0\\fs20 {0}\\f1\r\n",
                    GetRtfUnicodeEscapedString(textMessagePart.Text)));

                return this;
            }

            var hyperlinkMessagePart = messagePart as RtfHyperlinkMessagePart;
            if (hyperlinkMessagePart != null)
            {
                // RTF Unicode requires that the string be prepended by 'lang###' where '###' is an identifier for the
                // code page in which the specified text can be encoded as a sequence of Windows-1252 standard codes.
                // This can be compensated for by encoding the string with Unicode API calls before sending the message
                // from the Communication Bridge to a Lync/Skype for Business client.
                rtfMessageParts.Append(
                    string.Format(
                        "{{\\cf3\\f0\\fs20{{\\field{{\\*\\fldinst{{HYPERLINK \"{0}\"}}}}{{\\fldrslt{{{1}\\ul0\\cf0}}}}}}}}",
                        GetRtfUnicodeEscapedString(hyperlinkMessagePart.Url),
                        GetRtfUnicodeEscapedString(hyperlinkMessagePart.Text)));

                return this;
            }

            var downloadLinkMessagePart = messagePart as RtfDownloadLinkMessagePart;
            if (downloadLinkMessagePart != null)
            {
                // NOTE: This RTF is a placeholder for a downloadable attachment. The placholder in
                // this case is an empty image, which is rendered in the Lync/Skype for Business client
                // as a preview of the downloadable content.
                rtfMessageParts.Append(
                    "\\cf3\\f0\\fs24\\lang1034 " +
                    "{\\*\\lyncpict\\jpegblip\\picw32\\pich32 " +
                    "FFD8FFE000104A46494600010101000000000000" +
                    "FFDB0043000302020302020303030304030304050805050404050A070706" +
                    "080C0A0C0C0B0A0B0B0D0E12100D0E110E0B0B1016101113141515150C0F171816141812141514" +
                    "FFDB00430103040405040509050509140D0B0D" +
                    "1414141414141414141414141414141414141414141414141414141414141414141414141414141414141414141414141414" +
                    "FFC00011080020002003012200021101031101" +
                    "FFC4001F0000010501010101010100000000000000000102030405060708090A0B" +
                    "FFC400B5100002010303020403050504040000017D01020300041105122131410613516107227114" +
                    "328191A1082342B1C11552D1F02433627282090A161718191A25262728292A3435363738393A4344" +
                    "45464748494A535455565758595A636465666768696A737475767778797A838485868788898A9293" +
                    "9495969798999AA2A3A4A5A6A7A8A9AAB2B3B4B5B6B7B8B9BAC2C3C4C5C6C7C8C9CAD2D3D4D5D6D7" +
                    "D8D9DAE1E2E3E4E5E6E7E8E9EAF1F2F3F4F5F6F7F8F9FA" +
                    "FFC4001F0100030101010101010101010000000000000102030405060708090A0B" +
                    "FFC400B51100020102040403040705040400010277000102031104052131061241510761711322" +
                    "328108144291A1B1C109233352F0156272D10A162434E125F11718191A262728292A3536373839" +
                    "3A434445464748494A535455565758595A636465666768696A737475767778797A8283848586" +
                    "8788898A92939495969798999AA2A3A4A5A6A7A8A9AAB2B3B4B5B6B7B8B9BAC2C3C4C5C6C7C8C9CA" +
                    "D2D3D4D5D6D7D8D9DAE2E3E4E5E6E7E8E9EAF2F3F4F5F6F7F8F9FA" +
                    "FFDA000C03010002110311003F00" +
                    "FD469EEDE3BC82DE38D5DA4477DCCE571B4A8C743FDEFD29FE75CFFCF287FEFE9FFE26A0B" +
                    "AFF0090D597FD709BF9C75659A8039AF17F8CAEFC26B6570DA449A8D8B3B35E359BB4935BC2AB96952209" +
                    "997692A4AA9DDB77150EC151AEF823C6DA1FC48F0B69BE24F0D6A516ADA26A11F996F7508233825595958" +
                    "064756564646019195958060407EB5A2DAEBB0C6970F71134649496D6E6481D723079423391D8E457CC3" +
                    "FB28D93F867F6B7FDAABC35697770DA2D95E7876F2DECDE43E54735C69F234D284FBA1DF64619C0CB796B" +
                    "9CE05007D5178D8D6ACBFEB84DFCE3A999AB8AF8A9F163C23F081B4BD57C6BAF5A786B4AB8F36D63BED40B24066" +
                    "215963DF8DA1CAA3B05272423119DA71C07FC3717C01FFA2B9E17FF00C0DFFEB5007B83357CBFFB377FC9F3FE" +
                    "D71FEFF84FFF004DB3575BFF000DC1F00BFE8AE785BFF037FF00AD5E6FFB1CF8E340F88DFB5F7ED55E23F0BE" +
                    "AF6BAEE857ADE1636DA8593EF8A5DB613A36D3DF0CACA7DD4D007FFFD9} \\line");

                downloadableFileInfoFlags.Add(string.Format("file{0}={1}:{2}:{3}:{4},",
                    downloadableFileInfoFlags.Count.ToString("00"), uniqueIdProvider.GetNewUniqueId(),
                    GetRtfUnicodeEscapedString(downloadLinkMessagePart.FileName), downloadLinkMessagePart.FileSizeBytes,
                    GetRtfUnicodeEscapedString(downloadLinkMessagePart.FileId)));

                return this;
            }

            // Any part type that is not text, hyperlink or download link is silently ignored.
            return this;
        }

        /// <summary>
        /// Returns a copy of an unescaped string which is suitable for embedding into an RTF document
        /// as an escaped string.
        /// </summary>
        /// <param name="unescapedString">
        /// The unescaped string to copy as an escaped string.
        /// </param>
        /// <returns>
        /// The copy of the escaped string.
        /// </returns>
        private static string GetRtfUnicodeEscapedString(string unescapedString)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // A null argument throws here; callers pass only strings that have been checked or
            // that come from the message parts.
            foreach (char character in unescapedString)
            {
                switch (character)
                {
                    // Reserved Characters
                    case '\\':
                        stringBuilder.Append(@"\\");
                        continue;
                    case '{':
                        stringBuilder.Append(@"\{");
                        continue;
                    case '}':
                        stringBuilder.Append(@"\}");
                        continue;
                }

                if (character > 127)
                {
                    // 128 = 7-bit ASCII range
                    // NOTE: Use the '?' control word as a place holder for processing systems which can't parse Unicode.
                    stringBuilder.Append(@"\u" + Convert.ToUInt32(character) + "?");
                    continue;
                }

                // A newline becomes a line break control word; the CR/LF written before it is only
                // source formatting, which RTF readers ignore.
                if (character == '\n')
                {
                    // NOTE: RTF always uses the '\r\n' except when using the '\line' control word.
                    stringBuilder.Append("\r\n\\line ");
                    continue;
                }

                if (character == '\t')
                {
                    stringBuilder.Append(@"\tab ");
                    continue;
                }

                // Null characters are dropped, so the output can be shorter than the input.
                if (character == '\0')
                {
                    // Just drop this character as it doesn't represent anything which is meaningful in RTF at the moment
                    continue;
                }

                // This should be a regular character
                stringBuilder.Append(character);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Formulates the final result of this RTF accumulation.
        /// </summary>
        /// <returns>
        /// The final result.
        /// </returns>
        private string FormulateResult()
        {
            bool hasAlias = !string.IsNullOrEmpty(senderAlias);

            // The alias run uses colour index 2, which exists only in the alias version of the
            // colour table chosen below; the two must be kept in step.
            string senderAliasRtf = hasAlias
                ? string.Format("\\cf2\\f0\\fs20\\b {{\\senderalias {0}}}{{\\mlignore : }}\\f1\\b0\r\n",
                    senderAlias)
                : string.Empty;

            string result = string.Concat(
                @"\viewkind4\uc1\pard", senderAliasRtf, rtfMessageParts);

            if (!string.IsNullOrEmpty(storyTitle))
            {
                // The story title is appended after the body, and the math-properties group is put
                // in front of the body.
                result = string.Format("{{\\*\\mmathPr\\mwrapIndent1440 }}{0}{{\\*\\lyncstorytitle {1}}}",
                    result, storyTitle);
            }

            string colorTable = hasAlias
                ? "{\\colortbl ;\\red0\\green0\\blue0;\\red3\\green45\\blue64;}"
                : "{\\colortbl ;\\red0\\green0\\blue0;}";

            // The header is prefixed last so it always ends up ahead of the alias, body and story
            // title, whichever optional parts were added.
            result = @"{\rtf1\fbidis\ansi\ansicpg1252\deff0\nouicompat\deflang2057" +
                @"{\fonttbl{\f0\fnil Segoe UI;}{\f1\fnil Segoe UI;}}" + colorTable +
                @"{\*\generator Riched20 16.0.4266}" + result;

            if (isAlert)
            {
                result = string.Concat(result, @"{\*\lyncimimportant}");
            }

            string lyncFlagsAggregate = string.Empty;
            if (downloadableFileInfoFlags.Count > 0)
            {
                lyncFlagsAggregate = downloadableFileInfoFlags.Aggregate((i, j) => i + j);
                // Trims the trailing comma left by the last flag. TrimEnd strips every repeat of
                // that character, which here is only the final comma.
                lyncFlagsAggregate = lyncFlagsAggregate.TrimEnd(lyncFlagsAggregate[lyncFlagsAggregate.Length - 1]);
                lyncFlagsAggregate = string.Format("{{\\*\\lyncflags<{0}>}}", lyncFlagsAggregate);
            }

            // The closing brace here ends the \rtf1 group opened in the header, so this step must
            // stay last.
            result = string.Concat(result, string.Format("{0}{{\\*\\lyncflags<rtf=1>}}}}", lyncFlagsAggregate));

            return result;
        }
    }
}
