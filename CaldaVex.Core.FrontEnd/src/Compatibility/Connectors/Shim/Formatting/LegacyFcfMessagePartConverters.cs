/*
 * Converts in both directions between typed message parts and the legacy bracket markup "[text=...
 * href=... cls=...]". Converters write parts as strings into an accumulator, and parsers find
 * markup with a regex and turn each match into a part. The cls value (file, group, link or user)
 * decides which parser claims a span, and each parser reads what the matching converter writes.
 * Parsers share a ParserContext: they pass the match start to ProcessPreviousPlainText, add their
 * part to context.Parts and move EndOfLastMatch past what they consumed. File ids pass through the
 * connector's SerializeFileId and DeserializeFileId.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	/// <summary>
	/// Base for converters that write link-style parts as bracket markup through AddLink.
	/// </summary>
	internal abstract class AbstractLegacyLinkMessagePartConverter<TMessagePart>
		: AbstractMessagePartConverter<TMessagePart, string>
		where TMessagePart : IMessagePart
	{
		/// <summary>
		/// Writes "[text=T href=H cls=C]" with single spaces between the keys. For text "Docs",
		/// href "u1" and cls "user", the accumulator receives "[text=Docs href=u1 cls=user]".
		/// </summary>
		protected static void AddLink(
			string text,
			string href,
			string cls,
			IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(text, nameof(text));
			AssertionHelper.NotNull(href, nameof(href));
			AssertionHelper.NotNull(cls, nameof(cls));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			messagePartAccumulator
				.Add("[text=")
				.Add(text)
				.Add(" href=")
				.Add(href)
				.Add(" cls=")
				.Add(cls)
				.Add("]");
		}
	}

	internal sealed class LegacyFcfDownloadLinkMessagePartConverter
		: AbstractLegacyLinkMessagePartConverter<DownloadLinkMessagePart>
	{
		public LegacyFcfDownloadLinkMessagePartConverter(IShimmableConnector connector)
		{
			AssertionHelper.NotNull(connector, nameof(connector));

			this.connector = connector;
		}

		protected override void Convert(DownloadLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			// The href holds the connector's serialized file id, which
			// LegacyFcfFileLinkMessagePartParser turns back with DeserializeFileId.
			var urlString = connector.SerializeFileId(messagePart.FileId);
			AddLink(messagePart.FileName, urlString, "file", messagePartAccumulator);
			// The size follows the markup as " (size)", which is the trailing form the file link
			// parser's size regex consumes.
			messagePartAccumulator.Add(" (").Add(messagePart.FileSizeDescription).Add(")");
		}

		private readonly IShimmableConnector connector;
	}

	/// <summary>
	/// Reads [text=NAME href=ID cls=file] plus an optional trailing " (size)" into a
	/// DownloadLinkMessagePart. This is the inverse of LegacyFcfDownloadLinkMessagePartConverter.
	/// </summary>
	internal sealed class LegacyFcfFileLinkMessagePartParser
		: AbstractMessagePartParser
	{
		public LegacyFcfFileLinkMessagePartParser(IShimmableConnector connector) :
			base(FormattedFcfLinkPattern, true)
		{
			AssertionHelper.NotNull(connector, nameof(connector));

			this.connector = connector;
		}

		protected override void Evaluate(
			System.Text.RegularExpressions.Match match,
			ParserContext context)
		{
			AssertionHelper.NotNull(match, nameof(match));
			AssertionHelper.NotNull(context, nameof(context));

			var index = match.Index;
			var text = match.Groups["TheText"].Value;
			var url = match.Groups["TheURL"].Value;
			var sizeString = string.Empty;
			int sizeLength = 0;

			// The API returns the story size as additional text which folows the
			// LINK element in the story content XHTML. This text is not an XML attribute
			// but part of the markup's CDATA so we need to extract it from its textual representation.
			var sizeRegex = new System.Text.RegularExpressions.Regex(@"\G\s\(.+?\)");
			// \G pins the size match to the first character after the link markup, so a
			// parenthesized text further along is not taken. For "[text=a.pdf href=X cls=file] (12
			// KB)" the size match is " (12 KB)", of length 8.
			var sizeMatch = sizeRegex.Match(context.Message, index + match.Length);

			if (sizeMatch.Success)
			{
				var sizeTemp = sizeMatch.Value;
				// Substring(2, 8 - 3) gives "12 KB". Without a size match, sizeString stays empty
				// and sizeLength stays zero.
				sizeString = sizeTemp.Substring(2, sizeTemp.Length - 3); // exclude " (" and ")"
				sizeLength = sizeMatch.Length;
			}


			ProcessPreviousPlainText(index, context);

			if (string.IsNullOrEmpty(text))
			{
				text = "story.txt";
			}

			var fileId = connector.DeserializeFileId(url);
			context.Parts.Add(
				new DownloadLinkMessagePart(
					fileId,
					text,
					sizeString));
			// Adding sizeLength moves the parse position past the size text as well, so that text
			// is not handed on later as plain text.
			context.EndOfLastMatch = index + match.Length + sizeLength;
		}

		/// <summary>
		/// Only cls=file qualifies here. The sibling parsers require cls=group, cls=link and
		/// cls=user, so each markup element is claimed by only one of them.
		/// </summary>
		private const string FormattedFcfLinkPattern = @"(\[text=(?<TheText>[^\[]+?) href=(?<TheURL>[^\[]+?) cls=file\])";

		private readonly IShimmableConnector connector;
	}

	internal sealed class LegacyFcfGroupLinkMessageParser
		: AbstractMessagePartParser
	{
		public LegacyFcfGroupLinkMessageParser() :
			base(FormattedFcfLinkPattern, true)
		{
		}

		protected override void Evaluate(
			System.Text.RegularExpressions.Match match,
			ParserContext context)
		{
			AssertionHelper.NotNull(match, nameof(match));
			AssertionHelper.NotNull(context, nameof(context));

			var index = match.Index;
			var url = match.Groups["TheURL"].Value;
			var text = match.Groups["TheText"].Value;

			// A leading "#" is dropped, so "[text=#team href=g1 cls=group]" gives group name
			// "team". The group converter writes GroupName back without adding one.
			if (text.StartsWith("#", StringComparison.Ordinal))
			{
				text = text.Substring(1);
			}

			ProcessPreviousPlainText(index, context);

			if (string.IsNullOrEmpty(url)) return;

			context.Parts.Add(new GroupLinkMessagePart(text, url));
			context.EndOfLastMatch = index + match.Length;
		}

		private const string FormattedFcfLinkPattern = @"(\[text=(?<TheText>[^\[]+?) href=(?<TheURL>[^\[]+?) cls=group\])";
	}

	internal sealed class LegacyFcfGroupLinkMessagePartConverter
		: AbstractLegacyLinkMessagePartConverter<GroupLinkMessagePart>
	{
		protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			// GroupId becomes the href, which LegacyFcfGroupLinkMessageParser reads back as the
			// group link's second argument.
			AddLink(messagePart.GroupName, messagePart.GroupId, "group", messagePartAccumulator);
		}
	}

	internal sealed class LegacyFcfHyperlinkMessagePartConverter
		: AbstractLegacyLinkMessagePartConverter<HyperlinkMessagePart>
	{
		protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			// Written with cls=link, which is the markup LegacyFcfPrettyLinkMessageParser matches.
			AddLink(messagePart.Text, messagePart.Url, "link", messagePartAccumulator);
		}
	}

	internal sealed class LegacyFcfPlainTextMessagePartConverter
		: AbstractMessagePartConverter<PlainTextMessagePart, string>
	{
		protected override void Convert(PlainTextMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			// Plain text is written unchanged, with no markup around it.
			messagePartAccumulator.Add(messagePart.Text);
		}
	}

	internal class LegacyFcfPlainTextMessagePartFormatter
		: IMessagePartParser
	{
		/// <summary>
		/// Removes each carriage return that directly precedes a line feed and does not follow a
		/// backslash, so "a\r\nb" becomes "a\nb" while a lone carriage return stays. The result is
		/// always a list holding exactly one plain text part.
		/// </summary>
		public System.Collections.Generic.IEnumerable<IMessagePart> Parse(PlainTextMessagePart messagePart)
		{
			// Remove carriage returns.
			var text = CarriageReturnRegex.Replace(messagePart.Text, string.Empty);

			// Construct message part
			var messageParts = new System.Collections.Generic.List<IMessagePart>
			{
				new PlainTextMessagePart(text)
			};

			return messageParts;
		}

		private static readonly System.Text.RegularExpressions.Regex CarriageReturnRegex = new System.Text.RegularExpressions.Regex(@"((?<!\\)\r(?=\n))", System.Text.RegularExpressions.RegexOptions.Compiled);
	}

	internal sealed class LegacyFcfPrettyLinkMessageParser
		: AbstractMessagePartParser
	{
		public LegacyFcfPrettyLinkMessageParser() :
			base(FormattedFcfLinkPattern, true)
		{
		}

		protected override void Evaluate(
			System.Text.RegularExpressions.Match match,
			ParserContext context)
		{
			AssertionHelper.NotNull(match, nameof(match));
			AssertionHelper.NotNull(context, nameof(context));

			var index = match.Index;
			var length = match.Length;
			var address = match.Groups["Address"].Value;
			var bracket = match.Groups["Bracket"].Value;
			var text = match.Groups["TheText"].Value;
			var url = match.Groups["TheURL"].Value;

			ProcessPreviousPlainText(index, context);

			if (!string.IsNullOrEmpty(bracket) && !string.IsNullOrEmpty(address))
			{
				// This looks weird, but basically we are: 
				// 1. Adjusting the index of the starting point. 
				//    This is to account for the removed bracket. 
				index += bracket.Length;

				// 2. Detect when the erstwhile bracket really needs
				//    to be cut off at the end (since we no longer match brackets) 
				while (address[address.Length - 1].Equals(')') && bracket.Length > 0)
				{
					address = address.Remove(address.Length - 2, 1); //Remove the trailing ")"
					bracket = bracket.Remove(0, 1);                  //remove the leading "("
					length -= 2;
				}
			}

			if (string.IsNullOrEmpty(url))
			{
				var protocol = match.Groups["Protocol"].Value;

				if (string.IsNullOrEmpty(protocol))
				{
					protocol = "http://www.";
				}

				url = protocol + address;
				text = url;
			}

			context.Parts.Add(new HyperlinkMessagePart(text, url));
			context.EndOfLastMatch = index + length;
		}

		private const string FormattedFcfLinkPattern = @"(\[text=(?<TheText>[^\[]+?) href=(?<TheURL>[^\[]+?) cls=link\])";
	}

	internal sealed class LegacyFcfUserLinkMessagePartConverter
		: AbstractLegacyLinkMessagePartConverter<UserLinkMessagePart>
	{
		protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			// DisplayName becomes the text and UserId the href, with cls=user, so
			// LegacyFcfUserLinkMessagePartParser can read it back.
			AddLink(messagePart.DisplayName, messagePart.UserId, "user", messagePartAccumulator);
		}
	}

	internal sealed class LegacyFcfUserLinkMessagePartParser
		: AbstractMessagePartParser
	{
		public LegacyFcfUserLinkMessagePartParser() :
			base(FormattedFcfLinkPattern, true)
		{
		}

		protected override void Evaluate(
			System.Text.RegularExpressions.Match match,
			ParserContext context)
		{
			AssertionHelper.NotNull(match, nameof(match));
			AssertionHelper.NotNull(context, nameof(context));

			var index = match.Index;
			var url = match.Groups["TheURL"].Value;
			var text = match.Groups["TheText"].Value;

			ProcessPreviousPlainText(index, context);

			if (string.IsNullOrEmpty(url)) return;

			// The text is used as the display name and the href value as the user id, matching the
			// order the user link converter writes.
			context.Parts.Add(new UserLinkMessagePart(text, url));
			context.EndOfLastMatch = index + match.Length;
		}

		private const string FormattedFcfLinkPattern = @"(\[text=(?<TheText>[^\[]+?) href=(?<TheURL>[^\[]+?) cls=user\])";
	}
}
