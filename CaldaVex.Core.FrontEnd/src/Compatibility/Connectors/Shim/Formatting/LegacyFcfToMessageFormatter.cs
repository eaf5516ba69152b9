using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	/// <summary>
	/// Implementation of <see cref="IMessageFormatter{TMessage, TMessageContent}"/>
	/// that formats low level <see cref="LegacyFcfFormattedMessage"/> and <see cref="LegacyFcfFormattedStory" /> objects as 
	/// common model messages.
	/// </summary>
	public sealed class LegacyFcfToMessageFormatter
		: IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="legacyFcfToMessagePartParser">The parser for the low level legacy API objects.</param>
		public LegacyFcfToMessageFormatter(IMessagePartParser legacyFcfToMessagePartParser)
		{
			AssertionHelper.NotNull(legacyFcfToMessagePartParser, nameof(legacyFcfToMessagePartParser));

			this.legacyFcfToMessagePartParser = legacyFcfToMessagePartParser;
		}

		/// <summary>
		/// Format the given message.
		/// </summary>
		/// <param name="message">
		/// The <see cref="BaseLegacyFcfFormattedMessage"/> to format.
		/// </param>
		/// <returns>
		/// A new <see cref="IMessageContent"/> built on the given 
		/// <paramref name="message"/>.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// Thrown when a <see cref="BaseLegacyFcfFormattedMessage"/> of unrecognized type is given <paramref name="message"/>.
		/// </exception>
		public IMessageContent Format(
			BaseLegacyFcfFormattedMessage message)
		{
			AssertionHelper.NotNull(message, nameof(message));

			var formattedMessage = message as LegacyFcfFormattedMessage;
			if (formattedMessage != null)
			{
				var messageParts = legacyFcfToMessagePartParser.Parse(
					new PlainTextMessagePart(formattedMessage.Content));

				return new MessageContent(messageParts, message.IsAlert);
			}

			var formattedStory = message as LegacyFcfFormattedStory;
			if (formattedStory != null)
			{
				var storyParts = legacyFcfToMessagePartParser.Parse(
					new PlainTextMessagePart(formattedStory.Body));

				return new StoryContent(
						formattedStory.Subject,
						storyParts,
						message.IsAlert);
			}

			// Only the two concrete message types are handled; any other subclass of the base
			// message is rejected here.
			throw new ArgumentException(
				$"Cannot format given legacy message '{message}' as it is of an unrecognized type.");
		}

		private readonly IMessagePartParser legacyFcfToMessagePartParser;
	}
}
