namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Wraps the lexer. It keeps track of the current font so hex-encoded bytes can be decoded with
    /// that font's code page, and collects text runs.
    /// </summary>
    internal sealed class RtfReader : IRtfReader
    {
        /// <summary>
        /// Maps RTF \fcharset values to Windows code pages. Charsets missing from the map fall back
        /// to 1252.
        /// </summary>
        private static readonly Dictionary<int, int> CharsetToEncodingPage = new Dictionary<int, int>
        {
            { 0, 1252 },
            { 128, 932 },
            { 129, 949 },
            { 130, 1361 },
            { 134, 936 },
            { 136, 950 },
            { 161, 1253 },
            { 162, 1254 },
            { 163, 1258 },
            { 177, 1255 },
            { 178, 1256 },
            { 186, 1257 },
            { 204, 1251 },
            { 222, 874 },
            { 238, 1250 },
        };

        private const char Space = ' ';

        private const int DefaultEncoding = 1252;
        private readonly IRtfLexer rtfLexer;
        private readonly IDictionary<int, int> fontIdToEncodingMapping;

        /// <summary>
        /// The main builder holds text until the public read methods return it. The helper builder
        /// is scratch space for a single encoded or unicode run.
        /// </summary>
        private readonly StringBuilder stringBuilder = new StringBuilder();
        private readonly StringBuilder helperStringBuilder = new StringBuilder();

        private bool isDisposed;
        private int currentFontId;

        public RtfReader(IRtfLexer rtfLexer)
        {
            AssertionHelper.NotNull(rtfLexer, nameof(rtfLexer));

            this.rtfLexer = rtfLexer;
            this.fontIdToEncodingMapping = new Dictionary<int, int>();
        }

        public RtfTokenType CurrentTokenType => this.rtfLexer.CurrentTokenType;

        public string CurrentTokenKey => this.rtfLexer.CurrentTokenKey;

        public int? CurrentTokenParameter => this.rtfLexer.CurrentTokenParameter;

        public bool IsFirstTokenInGroup
        {
            get;
            private set;
        }

        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;

            this.rtfLexer.Dispose();
        }

        public bool ReadNextToken()
        {
            return this.ReadNextToken(fastRead: false);
        }

        /// <summary>
        /// The fastRead flag is passed straight through to the lexer. Group skipping sets it to
        /// true.
        /// </summary>
        public bool ReadNextToken(bool fastRead)
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(RtfReader), "Cannot read next token as this instance has been disposed.");
            }

            // Check if the next token is the first in the new group or not
            this.IsFirstTokenInGroup = this.CurrentTokenType == RtfTokenType.GroupStart;

            // Read next token and check if the end was reached or not
            bool isNextTokenRead = this.rtfLexer.NextToken(fastRead);

            // Check if we have a new font here
            if (string.Equals(this.CurrentTokenKey, "f", StringComparison.Ordinal))
            {
                if (this.CurrentTokenParameter != null)
                {
                    // Text accumulation also appends directly in ProcessCurrentTextToken, so this
                    // read can also pick up text outside the group.
                    this.currentFontId = (int)this.CurrentTokenParameter;
                }
            }

            return isNextTokenRead;
        }

        public void ReadCurrentGroupToEnd()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(RtfReader), "Cannot read current group to the end as this instance has been disposed.");
            }

            this.ReadCurrentGroupToEnd(null, discard: true);
        }

        public string ReadTextInCurrentGroupToEnd()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(RtfReader), "Cannot read current group to the end as this instance has been disposed.");
            }

            this.ReadCurrentGroupToEnd(this.AccumulateCurrentTextTokens, discard: false);

            string result = this.stringBuilder.ToString();
            this.stringBuilder.Clear();

            return result;
        }

        /// <summary>
        /// Reads one {\fN...\fcharsetM...} item per nested group until the table's closing brace.
        /// </summary>
        public void ProcessFontTable()
        {
            while (this.ReadNextToken())
            {
                if (this.CurrentTokenType == RtfTokenType.GroupEnd)
                {
                    break;
                }

                this.ProccessFontItem();
            }
        }

        public string ReadTextBlocks()
        {
            this.AccumulateCurrentTextTokens();

            string result = this.stringBuilder.ToString();
            this.stringBuilder.Clear();

            return result;
        }

        /// <summary>
        /// Two hex digits give one byte, for example "e4fc" gives 0xE4, 0xFC. An odd final digit
        /// throws.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            int hexLength = hex.Length;
            byte[] bytes = new byte[hexLength / 2];
            for (int i = 0; i < hexLength; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }

        private string ReadUnicodeText()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(RtfReader), "Cannot read next token as this instance has been disposed.");
            }

            this.helperStringBuilder.Clear();

            while (string.Equals(this.CurrentTokenKey, "u", StringComparison.Ordinal))
            {
                if (this.CurrentTokenParameter != null)
                {
                    // Pad the hex number with zeros
                    string hexNumber = ((int) this.CurrentTokenParameter).ToString("X4");

                    this.helperStringBuilder.Append(Regex.Unescape("\\u" + hexNumber.Substring(hexNumber.Length - 4)));
                }

                this.rtfLexer.NextToken(skipTextTokenContent: false);
                if (this.CurrentTokenType == RtfTokenType.EncodedText)
                {
                    // A hex-escaped byte is the replacement character in its encoded form, so it
                    // is skipped as well.
                    this.rtfLexer.NextToken(skipTextTokenContent: false);
                }
                else if (this.CurrentTokenType == RtfTokenType.Text)
                {
                    // Ignore the first character as this is a "replacement" character for any unicode character.
                    // See RTF spec 1.9.1 p. 26, with the charset table we need to ignore all characters, but ignoring
                    // the first character works for all characters we are interested in
                    // Additionally trim any spaces in front, this fixes the USC-2 unicode characters
                    string text = this.CurrentTokenKey.TrimStart(Space);
                    // A text token of only spaces trims to an empty string, which has no
                    // character after the replacement one.
                    if (text.Length > 1)
                    {
                        this.helperStringBuilder.Append(text.Substring(1));
                    }

                    // The lexer is advanced directly here, so font changes inside the run do not
                    // update currentFontId.
                    this.rtfLexer.NextToken(skipTextTokenContent: false);
                }
            }

            if (string.IsNullOrEmpty(this.helperStringBuilder.ToString()))
            {
                return string.Empty;
            }

            // Rebuild the string from its text elements
            string raw = this.helperStringBuilder.ToString();
            StringBuilder sb = this.helperStringBuilder.Clear();
            TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(raw);
            while (enumerator.MoveNext())
            {
                sb.Append(enumerator.GetTextElement());
            }

            return sb.ToString();
        }

        private string ReadEncodedText()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(RtfReader), "Cannot read next token as this instance has been disposed.");
            }

            this.helperStringBuilder.Clear();

            while (this.CurrentTokenType == RtfTokenType.EncodedText)
            {
                this.helperStringBuilder.Append(this.CurrentTokenKey);
                this.rtfLexer.NextToken(skipTextTokenContent: false);
            }

            // Get the encoding from the font table or fall back to the standard
            int encoding = this.fontIdToEncodingMapping.ContainsKey(this.currentFontId) ? this.fontIdToEncodingMapping[this.currentFontId] : DefaultEncoding;

            string hexCharacters = this.helperStringBuilder.ToString();
            StringBuilder convertedStringBuilder = this.helperStringBuilder.Clear();
            try
            {
                // On .NET Framework 4.8, GetEncoding accepts these code pages without extra
                // provider registration.
                convertedStringBuilder.Append(Encoding.GetEncoding(encoding).GetString(StringToByteArray(hexCharacters)));
                return convertedStringBuilder.ToString();
            }
            catch (ArgumentOutOfRangeException e)
            {
                Logger.Error("Error when retrieving the encoding. Given encoding page is out of range", encoding, e.Message);
                // When decoding fails, the whole run is dropped and an empty string is returned.
                return convertedStringBuilder.ToString();
            }
            catch (ArgumentException e)
            {
                Logger.Error("Error when retrieving the encoding or getting the string. Invalid arguments", encoding, hexCharacters, e.Message);
                return convertedStringBuilder.ToString();
            }
        }

        private void ProccessFontItem()
        {
            if (this.CurrentTokenType != RtfTokenType.GroupStart)
            {
                return;
            }

            this.ReadNextToken();

            if (this.CurrentTokenType != RtfTokenType.Keyword || !string.Equals(this.CurrentTokenKey, "f", StringComparison.Ordinal))
            {
                return;
            }

            int? fontId = this.CurrentTokenParameter;

            int nestedCount = 0;

            // Try to find the next charset keyword after the font definition (i.e. \fcharset)
            // Abort on closing of the group, as we did not find any sign of a font definition
            while (this.ReadNextToken())
            {
                // Handle nested groups (see https://latex.org/forum/viewtopic.php?t=30851)
                if (this.CurrentTokenType == RtfTokenType.GroupStart)
                {
                    nestedCount++;
                    continue;
                }

                if (this.CurrentTokenType == RtfTokenType.GroupEnd)
                {
                    if (nestedCount == 0)
                    {
                        break;
                    }

                    nestedCount--;
                }

                if (this.CurrentTokenType == RtfTokenType.Keyword && string.Equals(this.CurrentTokenKey, "fcharset", StringComparison.Ordinal))
                {
                    // The cast throws when \fcharset has no parameter.
                    if (CharsetToEncodingPage.ContainsKey((int)this.CurrentTokenParameter))
                    {
                        // Add throws if the font table defines the same font id twice.
                        this.fontIdToEncodingMapping.Add((int)fontId, CharsetToEncodingPage[(int)this.CurrentTokenParameter]);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps consuming text tokens until a token that is not text. Returns whether at least one
        /// was consumed, which ReadCurrentGroupToEnd uses to skip its next read.
        /// </summary>
        private bool AccumulateCurrentTextTokens()
        {
            bool textTokenProcessed = this.ProcessCurrentTextToken();
            bool isProcessing = textTokenProcessed;
            while (isProcessing)
            {
                isProcessing = this.ProcessCurrentTextToken();
            }

            return textTokenProcessed;
        }

        private bool ProcessCurrentTextToken()
        {
            if (this.CurrentTokenType == RtfTokenType.EncodedText && !string.IsNullOrEmpty(this.CurrentTokenKey))
            {
                // These are special characters, like umlauts, used for any language other
                // than English
                this.stringBuilder.Append(this.ReadEncodedText());
                return true;
            }

            // Check for unicode text, we ignore any double characters as those are most likely
            // for backwards compatibility and older systems, and we are only interested
            // in the new unicode representation
            if (string.Equals(this.CurrentTokenKey, "u", StringComparison.Ordinal) && this.CurrentTokenType == RtfTokenType.Keyword)
            {
                // The \uN single-byte is optional for unicode characters for backwards compatibility, 
                // we handle checking for single-byte sequence in ReadUnicodeText
                this.stringBuilder.Append(this.ReadUnicodeText());
                return true;
            }

            if (this.CurrentTokenType == RtfTokenType.Text && !string.IsNullOrEmpty(this.CurrentTokenKey))
            {
                // Guard from infinite loop if for some reason we read nothing in, we need to pre-advance here so we don't end
                // up loop with the same text token
                this.stringBuilder.Append(this.CurrentTokenKey);
                this.ReadNextToken();
                return true;
            }

            if (string.Equals(this.CurrentTokenKey, "f", StringComparison.Ordinal))
            {
                if (this.CurrentTokenParameter != null)
                {
                    this.currentFontId = (int)this.CurrentTokenParameter;

                    // Advance a token here, we are only interested at text content
                    this.ReadNextToken();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tracks nesting so the loop stops at the end of the group it started in. When tokenAction
        /// has already advanced past a token, the next read is skipped so no token is lost.
        /// </summary>
        private void ReadCurrentGroupToEnd(Func<bool> tokenAction, bool discard = false)
        {
            int nestedCount = 0;
            bool nextTokenAlreadyRead = false;

            while (nextTokenAlreadyRead || this.ReadNextToken(discard))
            {
                nextTokenAlreadyRead = false;

                // Ignore nested groups
                if (this.CurrentTokenType == RtfTokenType.GroupStart)
                {
                    nestedCount++;
                    continue;
                }

                // Check if the group ends
                if (this.CurrentTokenType == RtfTokenType.GroupEnd)
                {
                    if (nestedCount == 0)
                    {
                        break;
                    }

                    nestedCount--;
                }

                if (tokenAction != null)
                {
                    nextTokenAlreadyRead = tokenAction();
                }
            }
        }
    }
}
