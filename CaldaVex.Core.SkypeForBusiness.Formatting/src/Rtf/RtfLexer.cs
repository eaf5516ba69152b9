using System;
using System.Globalization;
using System.IO;
using System.Text;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Lexically analyzes (tokenizes) an RTF-formatted text.
    /// </summary>
    internal sealed class RtfLexer : IRtfLexer
    {
        #region Character Constants

        /// <summary>
        /// Defines the (integer) value returned reading past the end of a <see cref="TextReader"/>.
        /// </summary>
        private const int EndOfTextReadResult = -1;

        /// <summary>
        /// Defines the asterisk character.
        /// </summary>
        private const char Asterisk = '*';

        /// <summary>
        /// Defines the backslash character.
        /// </summary>
        private const char Backslash = '\\';

        /// <summary>
        /// Defines the open brace character.
        /// </summary>
        private const char OpenBrace = '{';

        /// <summary>
        /// Defines the close brace character.
        /// </summary>
        private const char CloseBrace = '}';

        /// <summary>
        /// Defines the hyphen-minus character.
        /// </summary>
        private const char HyphenMinus = '-';

        /// <summary>
        /// Defines the single quote character.
        /// </summary>
        private const char SingleQuote = '\'';

        /// <summary>
        /// Defines the tilde character.
        /// </summary>
        private const char Tilde = '~';

        /// <summary>
        /// Defines the space character.
        /// </summary>
        private const char Space = ' ';

        /// <summary>
        /// Defines the carriage return character.
        /// </summary>
        private const char CarriageReturn = '\r';

        /// <summary>
        /// Defines the new line character.
        /// </summary>
        private const char NewLine = '\n';

        /// <summary>
        /// Defines the tab character.
        /// </summary>
        private const char Tab = '\t';

        /// <summary>
        /// Defines the 'null' character.
        /// </summary>
        private const char Null = '\0';

        #endregion

        /// <summary>
        /// The text reader.
        /// </summary>
        private readonly TextReader textReader;

        /// <summary>
        /// The string builder used to accumulate token text.
        /// </summary>
        private readonly StringBuilder stringBuilder = new StringBuilder();

        /// <summary>
        /// <c>True</c> if this lexer instance has been disposed, otherwise <c>false</c>.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Initializes a new <see cref="RtfLexer"/> with the specified text reader.
        /// </summary>
        /// <param name="textReader">
        /// The text reader to use for reading RTF.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="textReader"/> is a null reference.
        /// </exception>
        public RtfLexer(TextReader textReader)
        {
            // Validate parameters
            AssertionHelper.NotNull(textReader, "textReader");

            this.textReader = textReader;
        }

        /// <summary>
        /// Gets the type of the current scanned token.
        /// </summary>
        public RtfTokenType CurrentTokenType { get; private set; }

        /// <summary>
        /// Gets the key of the current scanned token.
        /// </summary>
        public string CurrentTokenKey { get; private set; }

        /// <summary>
        /// Gets the parameter of the current scanned token.
        /// </summary>
        public int? CurrentTokenParameter { get; private set; }

        /// <summary>
        /// Disposes of all resources used by this <see cref="RtfLexer"/> instance.
        /// </summary>
        public void Dispose()
        {
            // Prevent disposing more than once
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            // Cleanup the text reader
            textReader.Dispose();
        }

        /// <summary>
        /// Scans the next token from the RTF-formatted text accessed through a <see cref="TextReader"/>.
        /// </summary>
        /// <param name="skipTextTokenContent"><c>True</c> to
        /// skip the text content of <see cref="RtfTokenType.Text"/> tokens, reducing the granularity
        /// of the lexer.</param>
        /// <returns><c>True</c> if a next token was available, or
        /// <c>false</c> no tokens were available.</returns>
        public bool NextToken(bool skipTextTokenContent = false)
        {
            if (isDisposed)
            {
                // Reading after Dispose is refused instead of being forwarded to the already
                // disposed reader.
                throw new ObjectDisposedException("RtfLexer",
                    "Cannot read next token as this instance has been disposed.");
            }

            // Before reading the next character from the text reader, we need to first clear any space-like characters
            // which must be ignored for the next token. This is a special case of RTF lexing.
            ClearNonSpaceWhiteSpace();

            // Group braces and backslashes are handled here; every other character starts a text
            // token.
            int currentCharacter = textReader.Read();
            switch (currentCharacter)
            {
                case EndOfTextReadResult:
                    SetCurrentToken(RtfTokenType.End, null);
                    // End also sets the token to End and clears the key, so callers that read the
                    // current token after the last read see End.
                    return false;

                case Backslash:
                    ReadKeywordToken();
                    break;

                case OpenBrace:
                    SetCurrentToken(RtfTokenType.GroupStart, ((char)currentCharacter).ToString());
                    break;

                case CloseBrace:
                    SetCurrentToken(RtfTokenType.GroupEnd, ((char)currentCharacter).ToString());
                    break;

                default:
                    ReadTextToken(currentCharacter, skipTextTokenContent);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Determines if a character is a reserved word.
        /// </summary>
        /// <param name="character">
        /// The character.
        /// </param>
        /// <returns><c>True</c> if <paramref name="character"/> is
        /// a reserved character, otherwise <c>False</c>.</returns>
        private static bool IsReservedCharacter(int character)
        {
            switch (character)
            {
                case OpenBrace:
                case CloseBrace:
                case Backslash:
                case EndOfTextReadResult:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if a character is a non-space whitespace character.
        /// </summary>
        /// <param name="character">
        /// The character.
        /// </param>
        /// <returns><c>True</c> if <paramref name="character"/> is
        /// a non-space whitespace character, otherwise <c>False</c>.</returns>
        private static bool IsNonSpaceWhiteSpace(int character)
        {
            switch (character)
            {
                case CarriageReturn:
                case NewLine:
                case Tab:
                case Null:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads an encoded text token.
        /// </summary>
        private void ReadEncodedText()
        {
            // Reads the two characters after \' as hex. If input ends early, a Control token is
            // produced with parameter 0 instead of an EncodedText token.
            int currentCharacter = textReader.Read();

            if (currentCharacter == EndOfTextReadResult)
            {
                // Empty string without trailing hexadecimal digits
                SetCurrentToken(RtfTokenType.Control, string.Empty);
                CurrentTokenParameter = 0;

                return;
            }

            stringBuilder.Append((char)currentCharacter);

            currentCharacter = textReader.Read();
            if (currentCharacter == EndOfTextReadResult)
            {
                SetCurrentToken(RtfTokenType.Control, stringBuilder.ToString());
                CurrentTokenParameter = 0;

                // Cleanup
                stringBuilder.Clear();

                return;
            }

            stringBuilder.Append((char)currentCharacter);

            string value = stringBuilder.ToString();
            SetCurrentToken(RtfTokenType.EncodedText, value);
            // A pair that is not valid hex leaves the parameter at 0; for example "e9" gives 233.
            int.TryParse(value, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo,
                out int parsedValue);
            CurrentTokenParameter = parsedValue;

            // Cleanup
            stringBuilder.Clear();
        }

        /// <summary>
        /// Reads either a <see cref="RtfTokenType.Keyword"/> or a
        /// <see cref="RtfTokenType.ExtensionKeyword"/> token (or a control symbol).
        /// </summary>
        private void ReadKeywordToken()
        {
            // Assume that the control word is actually a control control word until found otherwise
            bool isDestinationControlWord = false;

            int currentCharacter = textReader.Peek();
            if (char.IsLetter((char)currentCharacter))
            {
                // Regular control word
            }
            else
            {
                // Either a control word composed of symbols or a destination control word.
                // Destination control symbols have a preceding control word defined as
                // '\' + '*' + '\'.

                // Discard the peeked character
                textReader.Read();

                switch (currentCharacter)
                {
                    case Backslash:
                    case OpenBrace:
                    case CloseBrace:
                        // Escaped reserved character
                        SetCurrentToken(RtfTokenType.Text, ((char)currentCharacter).ToString());
                        return;

                    case SingleQuote:
                        // Encoded text
                        ReadEncodedText();
                        return;

                    case Tilde:
                        // Non-breakable space
                        SetCurrentToken(RtfTokenType.Space, Space.ToString());
                        return;

                    case Asterisk:
                        // A destination control symbol
                        currentCharacter = textReader.Peek();
                        // A lone \* not followed by a backslash is passed on as the control symbol
                        // "*".
                        if (currentCharacter != Backslash)
                        {
                            // The next destination symbol must follow
                            SetCurrentToken(RtfTokenType.Control, Asterisk.ToString());
                            return;
                        }

                        // Discard the backslash
                        textReader.Read();

                        // Peek ahead again to see if the next character is actually a control word symbol
                        currentCharacter = textReader.Peek();

                        // Two characters are already used up here (the '*' and the backslash), so
                        // a failed check cannot put the backslash back.
                        if ((currentCharacter == EndOfTextReadResult) ||
                            !char.IsLetter((char)currentCharacter))
                        {
                            // Not a destination control symbol
                            SetCurrentToken(RtfTokenType.Control, Asterisk.ToString());
                            return;
                        }

                        isDestinationControlWord = true;

                        break;

                    default:
                        // Emit the standalone control word
                        SetCurrentToken(RtfTokenType.Control, ((char)currentCharacter).ToString());
                        return;
                }
            }

            // Accumulate the name of the control word until a non-letter-like character is reached
            currentCharacter = textReader.Peek();
            while ((currentCharacter != EndOfTextReadResult) && char.IsLetter((char)currentCharacter))
            {
                textReader.Read();

                stringBuilder.Append((char)currentCharacter);
                currentCharacter = textReader.Peek();
            }

            SetCurrentToken(isDestinationControlWord
                ? RtfTokenType.ExtensionKeyword
                : RtfTokenType.Keyword,
                stringBuilder.ToString());

            // Cleanup
            stringBuilder.Clear();

            // Only one leading hyphen is taken as a sign; the digits are parsed separately and
            // then negated, so "\li-720" gives -720.
            if ((currentCharacter != EndOfTextReadResult) &&
                (char.IsDigit((char)currentCharacter) || (currentCharacter == HyphenMinus)))
            {
                // The current character indicates that this control word is a numeric control word using
                // the optional signed Int32 format
                bool isNegative = false;
                if (currentCharacter == HyphenMinus)
                {
                    isNegative = true;
                    textReader.Read();
                }

                currentCharacter = textReader.Peek();

                while ((currentCharacter != EndOfTextReadResult) && char.IsDigit((char)currentCharacter))
                {
                    textReader.Read();

                    stringBuilder.Append((char)currentCharacter);

                    currentCharacter = textReader.Peek();
                }

                // Digits too large for Int32, or a hyphen with no digits after it, leave the
                // parameter null but still use up the characters that were read.
                if (!int.TryParse(stringBuilder.ToString(), out int signedIntegerValue))
                {
                    // Invalid control word parameter
                    stringBuilder.Clear();

                    return;
                }

                stringBuilder.Clear();

                if (isNegative)
                {
                    signedIntegerValue = -signedIntegerValue;
                }

                CurrentTokenParameter = signedIntegerValue;
            }

            // If the current character is a space-like character, since this character is included in the
            // control word, not the containing text, it is removed from being peeked
            if (currentCharacter == Space)
            {
                textReader.Read();
            }
        }

        /// <summary>
        /// Reads a <see cref="RtfTokenType.Text"/> token.
        /// </summary>
        /// <param name="currentCharacter">
        /// The current character read which is a part of the text token.
        /// </param>
        /// <param name="skipTextTokenContent">
        /// <c>True</c> to skip the text token's content, reducing the granularity
        /// of the lexer.
        /// </param>
        private void ReadTextToken(int currentCharacter, bool skipTextTokenContent)
        {
            if (skipTextTokenContent)
            {
                // The user of this instance is only interested in the fact text token is present.
                // Don't accumulate the string, but skip ahead until the end of the token.
                currentCharacter = textReader.Peek();
                // In skip mode the token key is always empty. Non-space whitespace is not removed,
                // but it is skipped along with the text.
                while (!IsReservedCharacter(currentCharacter))
                {
                    textReader.Read();
                    currentCharacter = textReader.Peek();
                }

                SetCurrentToken(RtfTokenType.Text, stringBuilder.ToString());
                stringBuilder.Clear();

                return;
            }

            stringBuilder.Append((char)currentCharacter);

            // CR, LF, tab and NUL inside a text run are dropped instead of being kept, because RTF
            // treats them as formatting and not as content.
            currentCharacter = ClearNonSpaceWhiteSpace();

            while (!IsReservedCharacter(currentCharacter))
            {
                textReader.Read();

                stringBuilder.Append((char)currentCharacter);

                currentCharacter = ClearNonSpaceWhiteSpace();
            }

            SetCurrentToken(RtfTokenType.Text, stringBuilder.ToString());

            // Cleanup
            stringBuilder.Clear();
        }

        /// <summary>
        /// Clears any non-space whitespace in the input stream. If the end of the input stream
        /// is reached, <c>-1</c> is returned to the caller. Otherwise, the character after
        /// the cleared whitespace is returned to the caller.
        /// </summary>
        /// <returns>
        /// The character after the cleared whitespace.
        /// </returns>
        private int ClearNonSpaceWhiteSpace()
        {
            // Non-space whitespace isn't treated as a general whitespace, but as encoding formatting.
            // Only whitespace explicitly allowed by RTF spec is treated as general whitespace.
            int currentCharacter = textReader.Peek();
            // Peek returns -1 at end of input, which is not whitespace, so this loop stops there.
            while (IsNonSpaceWhiteSpace(currentCharacter))
            {
                textReader.Read();
                currentCharacter = textReader.Peek();
            }

            return currentCharacter;
        }

        /// <summary>
        /// Sets the current token to a token of the specified <see cref="RtfTokenType" />
        /// with the specified token key.
        /// </summary>
        /// <param name="tokenType">
        /// The type of the current token.
        /// </param>
        /// <param name="tokenKey">
        /// The key of the current token.
        /// </param>
        private void SetCurrentToken(RtfTokenType tokenType, string tokenKey)
        {
            CurrentTokenType = tokenType;
            CurrentTokenKey = tokenKey;

            // Every new token resets the parameter; callers that set a parameter must do so after
            // this call.
            CurrentTokenParameter = null;
        }
    }
}
