using System.Text.RegularExpressions;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	internal sealed class LegacyFcfUnformattedLinkMessagePartParser
		: IMessagePartParser
	{
		public LegacyFcfUnformattedLinkMessagePartParser(IStringMatcher<string> inlineUrlMatcher)
		{
			AssertionHelper.NotNull(inlineUrlMatcher, nameof(inlineUrlMatcher));

			this.inlineUrlMatcher = inlineUrlMatcher;
		}

		public System.Collections.Generic.IEnumerable<IMessagePart> Parse(PlainTextMessagePart messagePart)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));

			var context = new ParserContext(messagePart.Text);

			// Parse
			while (context.EndOfLastMatch < messagePart.Text.Length)
			{
				// Get the remaining unparsed message
				var restOfMessage = context.Message.Substring(context.EndOfLastMatch);

				// URL matching on the inline links we can auto-detect
				var matchResult = inlineUrlMatcher.GetFirstMatch(restOfMessage);
				// When no further URL is found, the remaining text becomes one final plain text
				// part and the loop ends.
				if (matchResult == null)
				{
					context.Parts.Add(new PlainTextMessagePart(restOfMessage));
					break;
				}

				// Parse upto the starting point of the first entity match.
				var presex = restOfMessage.Substring(0, matchResult.Index);
				if (!string.IsNullOrEmpty(presex))
				{
					context.Parts.Add(new PlainTextMessagePart(presex));
				}

				// Use the first match
				var url = matchResult.Match;
				if (!string.IsNullOrEmpty(url))
				{
					if (ProcotolRegex.IsMatch(url))
					{
						url = "http://" + url;
					}

					// The URL serves as both the visible text and the target.
					context.Parts.Add(new HyperlinkMessagePart(url, url));
				}

				context.EndOfLastMatch = context.EndOfLastMatch + matchResult.Index + matchResult.Length;
			}

			return context.Parts;
		}

		private static readonly Regex ProcotolRegex = new Regex(
			@"^www",
			RegexOptions.IgnoreCase | RegexOptions.Compiled);

		private readonly IStringMatcher<string> inlineUrlMatcher;
	}
}
