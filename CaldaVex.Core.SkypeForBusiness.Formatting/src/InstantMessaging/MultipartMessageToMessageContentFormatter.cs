/*
 * Turns a multipart message string into message content by splitting it into parts and passing one
 * recognised body to the matching inner formatter. The string is encoded as UTF-8 into a memory
 * stream. The processor then calls back once per part with its headers and body stream, and the
 * callback stores each RTF or plain-text body in a dictionary keyed by content type. Once
 * processing finishes, RTF wins over plain text. An ArgumentException is thrown when the stream is
 * unreadable or holds neither kind of body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.StreamHandling;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
	public sealed class
		MultipartMessageToMessageContentFormatter : IMessageFormatter<string, IMessageContent>
	{
		/// <summary>
		/// Used as the header lookup key exactly as written, colon included.
		/// </summary>
		private const string ContentTypeHeader = "Content-Type:";
		private const string RtfContentType = "text/rtf";
		private const string TextContentType = "text/plain";

		private readonly IMessageFormatter<string, IMessageContent>
				rtfMessageToCollaborationFormatter;

		private readonly IMessageFormatter<string, IMessageContent>
			textMessageToCollaborationFormatter;

		private readonly IMultipartMessageProcessor multipartMessageProcessor;

		public MultipartMessageToMessageContentFormatter(
			IMultipartMessageProcessor multipartMessageProcessor,
			IMessageFormatter<string, IMessageContent>
				rtfMessageToCollaborationFormatter,
			IMessageFormatter<string, IMessageContent>
				textMessageToCollaborationFormatter)
		{
			Common.Runtime.AssertionHelper.NotNull(multipartMessageProcessor, nameof (multipartMessageProcessor));
			Common.Runtime.AssertionHelper.NotNull(rtfMessageToCollaborationFormatter, nameof (rtfMessageToCollaborationFormatter));
			Common.Runtime.AssertionHelper.NotNull(textMessageToCollaborationFormatter, nameof (textMessageToCollaborationFormatter));

			this.rtfMessageToCollaborationFormatter = rtfMessageToCollaborationFormatter;
			this.textMessageToCollaborationFormatter = textMessageToCollaborationFormatter;
			this.multipartMessageProcessor = multipartMessageProcessor;
		}

		public IMessageContent Format(string message)
		{
			Common.Runtime.AssertionHelper.NotNull(message, nameof (message));

			// Holds at most one body per content type; a second RTF or second plain-text part
			// makes Add throw.
			var multipartMessages = new Dictionary<string, string>();
			var messageStream = new MemoryStream(Encoding.UTF8.GetBytes(message));
			// The returned task is waited on, so all callbacks have finished before the dictionary
			// is read below.
			var processingTask = this.multipartMessageProcessor.ProcessMultipartStreamAsync(messageStream,
				async (headers, stream) =>
				{
					var streamReader = new StreamReader(stream, Encoding.UTF8);
					string contentType;
					// Matching is by prefix and case-insensitive, so a value such as "TEXT/PLAIN;
					// charset=UTF-8" counts as plain text.
					if (headers.TryGetValue(ContentTypeHeader, out contentType))
					{
						if (contentType.StartsWith(RtfContentType, StringComparison.OrdinalIgnoreCase))
						{
							string rtfBody = await streamReader.ReadToEndAsync();
							multipartMessages.Add(RtfContentType, rtfBody);
							return true;
						}

						if (contentType.StartsWith(TextContentType, StringComparison.OrdinalIgnoreCase))
						{
							string plainTextBody = await streamReader.ReadToEndAsync();
							multipartMessages.Add(TextContentType, plainTextBody);
							return true;
						}
					}

					// Discard the part as we do not know what it is.
					await streamReader.ReadToEndAsync();

					return true;
				});
			try
			{
				// GetResult rethrows the task's own exception rather than an AggregateException,
				// which lets the catch below match StreamHandlingException.
				processingTask.GetAwaiter().GetResult();
			}
			catch (StreamHandlingException ex)
			{
				// A body that is not a readable multipart stream is bad input, as when no part
				// can be read.
				throw new ArgumentException("Could not format multipart message as it is not a readable multipart message. See the inner exception for details.", ex);
			}

			string messageBody;
			// RTF is checked first: a message with both an RTF and a plain-text part is formatted
			// from the RTF body, and the plain text is ignored.
			if (multipartMessages.TryGetValue(RtfContentType, out messageBody))
			{
				return this.rtfMessageToCollaborationFormatter.Format(messageBody);
			}
			if (multipartMessages.TryGetValue(TextContentType, out messageBody))
			{
				return this.textMessageToCollaborationFormatter.Format(messageBody);
			}

			// Reached when no part had a recognised content type or no part carried the header at
			// all.
			throw new ArgumentException(
				"Could not format multipart message as it did not contain any readable content.");
		}
	}
}
