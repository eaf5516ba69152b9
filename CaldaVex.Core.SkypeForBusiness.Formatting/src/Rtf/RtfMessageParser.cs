namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Common.Runtime;
    using System;

    /// <summary>
    /// Walks the RTF token stream once and feeds text, line breaks, tabs, hyperlinks, file entries,
    /// titles, aliases and the urgent flag into an inbound message builder.
    /// </summary>
    public sealed class RtfMessageParser : IRtfMessageParser
    {
        private readonly IRtfReaderFactory rtfReaderFactory;
        private readonly IInboundRtfMessageBuilderFactory inboundRtfMessageBuilderFactory;

        public RtfMessageParser(IRtfReaderFactory rtfReaderFactory, IInboundRtfMessageBuilderFactory inboundRtfMessageBuilderFactory)
        {
            AssertionHelper.NotNull(rtfReaderFactory, nameof(rtfReaderFactory));
            AssertionHelper.NotNull(inboundRtfMessageBuilderFactory, nameof(inboundRtfMessageBuilderFactory));

            this.rtfReaderFactory = rtfReaderFactory;
            this.inboundRtfMessageBuilderFactory = inboundRtfMessageBuilderFactory;
        }

        /// <summary>
        /// The reader is disposed when parsing ends, and that disposes the lexer too. The builder
        /// is created fresh for each call, so no state carries over between messages.
        /// </summary>
        public RtfMessage ParseMessage(string message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            using (IRtfReader rtfReader = this.rtfReaderFactory.CreateReader(message))
            {
                IInboundRtfMessageBuilder inboundRtfMessageBuilder = this.inboundRtfMessageBuilderFactory.CreateInboundRtfMessageBuilder();

                // The loop runs until the lexer reports no further token. Every branch below must
                // advance the reader, or the loop would spin on the same token.
                bool isNextTokenRead = rtfReader.ReadNextToken();
                while (isNextTokenRead)
                {
                    // Check if the current token is (encoded) text
                    if (rtfReader.CurrentTokenType == RtfTokenType.EncodedText || 
                        string.Equals(rtfReader.CurrentTokenKey, "u", StringComparison.Ordinal) && 
                            rtfReader.CurrentTokenParameter != null ||
                        rtfReader.CurrentTokenType == RtfTokenType.Text && !string.IsNullOrEmpty(rtfReader.CurrentTokenKey))
                    {
                        // If it is then we can read the whole text blocks
                        inboundRtfMessageBuilder.AppendText(rtfReader.ReadTextBlocks());
                    }

                    // If we found a new group read next token so we can continue checking keywords
                    if (rtfReader.CurrentTokenType == RtfTokenType.GroupStart)
                    {
                        // A group start only marks the next token as first in its group.
                        // Group-level keywords are recognised only through IsFirstTokenInGroup.
                        isNextTokenRead = rtfReader.ReadNextToken();
                    }
                    else if (rtfReader.CurrentTokenType == RtfTokenType.Keyword)
                    {
                        // Handlers such as ReadCurrentGroupToEnd leave the reader on the group
                        // end, and the read below moves past it.
                        ProcessCurrentKeyword(rtfReader, inboundRtfMessageBuilder);

                        // After processing the keyword we must read next token to remove the key from the RTF text
                        isNextTokenRead = rtfReader.ReadNextToken();
                    }
                    else if (rtfReader.CurrentTokenType == RtfTokenType.ExtensionKeyword)
                    {
                        // A false return means TryConsumeFileNewLine already stopped on a token
                        // that still needs handling, so that token is not skipped.
                        bool readNextToken = ProcessExtensionKeyword(rtfReader, inboundRtfMessageBuilder);

                        // If the extension keyword process indicate we should read the next token do it now,
                        // this is necessary to remove the extension keyword from the message text
                        if (readNextToken)
                        {
                            isNextTokenRead = rtfReader.ReadNextToken();
                        }
                    }
                    else
                    {
                        // Append a blank space, those might be used to split words
                        if (rtfReader.CurrentTokenType == RtfTokenType.Space)
                        {
                            // Space tokens count as content and are appended as they are, so words
                            // on either side stay apart.
                            inboundRtfMessageBuilder.AppendText(rtfReader.CurrentTokenKey);
                        }

                        isNextTokenRead = rtfReader.ReadNextToken();
                    }
                }

                // The result is taken before the reader is disposed.
                return inboundRtfMessageBuilder.Result;
            }
        }

        /// <summary>
        /// Group-level keywords are acted on only when they open their group. Line, paragraph and
        /// tab keywords are acted on wherever they appear.
        /// </summary>
        private static void ProcessCurrentKeyword(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            AssertionHelper.NotNull(inboundRtfMessageBuilder, nameof(inboundRtfMessageBuilder));

            // Colour tables and stylesheets hold no message text, so the whole group is skipped.
            if (rtfReader.IsFirstTokenInGroup && IsFormattingGroupKeyword(rtfReader.CurrentTokenKey))
            {
                rtfReader.ReadCurrentGroupToEnd();
            }
            else if (rtfReader.IsFirstTokenInGroup && rtfReader.CurrentTokenKey.StartsWith("fonttbl", StringComparison.Ordinal))
            {
                // Reading the font table fills the font-to-code-page map that later encoded text
                // depends on, so it must come before any encoded text in the same document.
                rtfReader.ProcessFontTable();
            }
            else if (rtfReader.IsFirstTokenInGroup && rtfReader.CurrentTokenKey.StartsWith("field", StringComparison.Ordinal))
            {
                ProcessField(rtfReader, inboundRtfMessageBuilder);
            }
            else if (rtfReader.IsFirstTokenInGroup && string.Equals(rtfReader.CurrentTokenKey, "senderalias", StringComparison.OrdinalIgnoreCase))
            {
                ProcessSenderGroupAlias(rtfReader, inboundRtfMessageBuilder);
            }
            else if (rtfReader.IsFirstTokenInGroup && string.Equals(rtfReader.CurrentTokenKey, "mlignore", StringComparison.OrdinalIgnoreCase))
            {
                // Groups opened by mlignore are dropped together with their contents.
                rtfReader.ReadCurrentGroupToEnd();
            }
            else
            {
                // Both \line and \par turn into a single line break, so a paragraph end gives no
                // blank line.
                if (string.Equals(rtfReader.CurrentTokenKey, "line", StringComparison.Ordinal) ||
                    string.Equals(rtfReader.CurrentTokenKey, "par", StringComparison.Ordinal))
                {
                    inboundRtfMessageBuilder.AppendLine();
                }

                if (string.Equals(rtfReader.CurrentTokenKey, "tab", StringComparison.Ordinal))
                {
                    inboundRtfMessageBuilder.AppendTab();
                }
            }
        }

        /// <summary>
        /// Returns whether the caller still has to step past the current token. Unknown extension
        /// groups are skipped whole.
        /// </summary>
        private static bool ProcessExtensionKeyword(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            AssertionHelper.NotNull(inboundRtfMessageBuilder, nameof(inboundRtfMessageBuilder));

            if (rtfReader.IsFirstTokenInGroup && string.Equals(rtfReader.CurrentTokenKey, "lyncpict", StringComparison.Ordinal))
            {
                // The placeholder goes in at the picture's position. The file details arrive
                // separately through the lyncflags group.
                inboundRtfMessageBuilder.AppendDownloadLinkPlaceholder();
                rtfReader.ReadCurrentGroupToEnd();
                return TryConsumeFileNewLine(rtfReader, inboundRtfMessageBuilder);
            }
            else if (rtfReader.IsFirstTokenInGroup && string.Equals(rtfReader.CurrentTokenKey, "lyncflags", StringComparison.Ordinal))
            {
                ProcessLyncFlags(rtfReader, inboundRtfMessageBuilder);
                return true;
            }
            else if (rtfReader.IsFirstTokenInGroup && string.Equals(rtfReader.CurrentTokenKey, "lyncimimportant", StringComparison.Ordinal))
            {
                inboundRtfMessageBuilder.SetAsAlert();
                rtfReader.ReadCurrentGroupToEnd();
                return true;
            }
            else if (rtfReader.IsFirstTokenInGroup && string.Equals(rtfReader.CurrentTokenKey, "lyncstorytitle", StringComparison.Ordinal))
            {
                ProcessLyncStoryTitle(rtfReader, inboundRtfMessageBuilder);
                return true;
            }

            rtfReader.ReadCurrentGroupToEnd();
            return true;
        }

        /// <summary>
        /// Called after a file picture group. It swallows a following \line, and a lone leading
        /// space before it, so the file entry adds no empty line. Returns true when the reader is
        /// on a \line the caller should skip.
        /// </summary>
        private static bool TryConsumeFileNewLine(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            AssertionHelper.NotNull(inboundRtfMessageBuilder, nameof(inboundRtfMessageBuilder));

            rtfReader.ReadNextToken();
            if (rtfReader.CurrentTokenType == RtfTokenType.Text && string.Equals(rtfReader.CurrentTokenKey, " ", StringComparison.Ordinal))
            {
                // Sometimes Microsoft initiates the whole line with a single space, we need to strip this first space from the text
                rtfReader.ReadNextToken();
                if (IsCurrentTokenNewLine(rtfReader))
                {
                    return true;
                }
                else
                {
                    // The space was consumed but no \line followed, so it is put back as text. The
                    // reader already sits on the next token, so the caller must not advance.
                    inboundRtfMessageBuilder.AppendText(" ");
                    return false;
                }
            }

            // The result is false when the token after the group is not \line, so the caller
            // handles that token itself.
            return IsCurrentTokenNewLine(rtfReader);
        }

        private static bool IsCurrentTokenNewLine(IRtfReader rtfReader)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            return rtfReader.CurrentTokenType == RtfTokenType.Keyword && string.Equals(rtfReader.CurrentTokenKey, "line", StringComparison.Ordinal);
        }

        /// <summary>
        /// Only text that starts directly after the title keyword becomes the title. Any other
        /// first token leaves the title unset.
        /// </summary>
        private static void ProcessLyncStoryTitle(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            AssertionHelper.NotNull(inboundRtfMessageBuilder, nameof(inboundRtfMessageBuilder));

            rtfReader.ReadNextToken();
            if (rtfReader.CurrentTokenType == RtfTokenType.EncodedText || 
                string.Equals(rtfReader.CurrentTokenKey, "u", StringComparison.Ordinal) && rtfReader.CurrentTokenParameter != null ||
                rtfReader.CurrentTokenType == RtfTokenType.Text && !string.IsNullOrEmpty(rtfReader.CurrentTokenKey))
            {
                inboundRtfMessageBuilder.AppendStoryTitle(rtfReader.ReadTextBlocks());
            }
        }

        private static void ProcessSenderGroupAlias(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            AssertionHelper.NotNull(inboundRtfMessageBuilder, nameof(inboundRtfMessageBuilder));

            string alias = rtfReader.ReadTextInCurrentGroupToEnd();
            inboundRtfMessageBuilder.SetSenderAlias(alias);
        }

        /// <summary>
        /// Expects the layout {\field{\*\fldinst{HYPERLINK "url"}}{\fldrslt{display}}}. Any other
        /// layout stops the processing at that point, and the tokens read so far are not replayed.
        /// </summary>
        private static void ProcessField(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            AssertionHelper.NotNull(rtfReader, nameof(rtfReader));
            AssertionHelper.NotNull(inboundRtfMessageBuilder, nameof(inboundRtfMessageBuilder));

            // Advance one token, we expect the next token to be a group
            rtfReader.ReadNextToken();
            if (rtfReader.CurrentTokenType != RtfTokenType.GroupStart)
            {
                // Abort field processing
                return;
            }

            // Advance one token to read past the group start to the fldinst extension keyword
            rtfReader.ReadNextToken();

            // In the field group we expect the "fldinst" extension keyword, check if that is the case
            if (rtfReader.CurrentTokenType != RtfTokenType.ExtensionKeyword || !string.Equals(rtfReader.CurrentTokenKey, "fldinst", StringComparison.Ordinal))
            {
                // Abort field processing
                return;
            }

            // This is the "fldinst" group, we only handle it if it contains a "HYPERLINK" value
            rtfReader.ReadNextToken();
            if (rtfReader.CurrentTokenType != RtfTokenType.GroupStart)
            {
                // Abort field processing
                return;
            }

            string fldinst = rtfReader.ReadTextInCurrentGroupToEnd();
            if (!fldinst.StartsWith("HYPERLINK", StringComparison.Ordinal))
            {
                // Abort field processing
                return;
            }

            string url = fldinst.Substring("HYPERLINK".Length).Trim().Trim('"');

            // Advance one token to read past the current group
            rtfReader.ReadNextToken();

            // We need to skip over an optional end of the "fldinst" group
            if (rtfReader.CurrentTokenType == RtfTokenType.GroupEnd)
            {
                rtfReader.ReadNextToken();
            }

            if (rtfReader.CurrentTokenType != RtfTokenType.GroupStart)
            {
                // Abort field processing
                return;
            }

            // Advance one token, we expect the next token to be a keyword "fldrslt"
            rtfReader.ReadNextToken();
            if (rtfReader.CurrentTokenType != RtfTokenType.Keyword || !string.Equals(rtfReader.CurrentTokenKey, "fldrslt", StringComparison.Ordinal))
            {
                // Abort field processing
                return;
            }

            // Advance one token, we expect the next token to be a group
            rtfReader.ReadNextToken();
            if (rtfReader.CurrentTokenType != RtfTokenType.GroupStart)
            {
                // Abort field processing
                return;
            }

            // Ok we are inside the fldrslt group, now read the display text and build a hyperlink
            string displayText = rtfReader.ReadTextInCurrentGroupToEnd();
            // Once the display group is read, three group ends remain: fldrslt, its wrapper and
            // field. Each ReadCurrentGroupToEnd call closes one of them.
            inboundRtfMessageBuilder.AppendHyperlink(url, displayText);

            // Read to the end of the enclosing groups of the hyperlink
            const int tokensToAdvance = 3;
            for (int i = 0; i < tokensToAdvance; i++)
            {
                rtfReader.ReadCurrentGroupToEnd();
            }
        }

        private static void ProcessLyncFlags(IRtfReader rtfReader, IInboundRtfMessageBuilder inboundRtfMessageBuilder)
        {
            string lyncFlags = rtfReader.ReadTextInCurrentGroupToEnd();

            // The group text starts with <file
            int fileInfoStartIndex = "<file".Length;
            // Only '>' characters are trimmed from the end, so whitespace after the closing '>' is
            // left in place.
            lyncFlags = lyncFlags.Substring(fileInfoStartIndex).TrimEnd('>');

            // Format is file<FILE ID>=<LOCATION>:<FILE NAME>:<FILE SIZE IN BYTES>:<FILE TOKEN>
            string[] fileInfoSequence = lyncFlags.Split(new string[] { ",file" }, StringSplitOptions.None);
            // The first malformed entry stops everything after it, but entries added before it are
            // kept. A colon inside a file name changes the field count and makes the entry count
            // as malformed.
            foreach (string fileInfo in fileInfoSequence)
            {
                string[] idAndInfo = fileInfo.Split('=');
                if (idAndInfo.Length != 2)
                {
                    return;
                }

                int id;
                if (!int.TryParse(idAndInfo[0], out id))
                {
                    return;
                }

                string[] attrs = idAndInfo[1].Split(':');
                if (attrs.Length != 4)
                {
                    return;
                }

                long fileSize;
                if (!long.TryParse(attrs[2], out fileSize))
                {
                    return;
                }

                string fileName = attrs[1];
                string fileToken = attrs[3];
                inboundRtfMessageBuilder.AddDownloadableFileInfo(id, fileName, fileSize, fileToken);
            }
        }

        private static bool IsFormattingGroupKeyword(string keyword)
        {
            AssertionHelper.NotNull(keyword, nameof(keyword));
            return keyword.StartsWith("colortbl", StringComparison.Ordinal) ||
                   keyword.StartsWith("stylesheet", StringComparison.Ordinal);
        }
    }
}
