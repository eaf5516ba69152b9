/*
 * Turns legacy upload markup of the form [name=N token=T size=S cls=fileupload] into an
 * UploadedFileMessagePart, turning the token into a file id through the connector. The found parts
 * and the parse position are kept in the shared ParserContext.
 */
using System;
using System.Text.RegularExpressions;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	internal sealed class LegacyFcfFileUploadMessagePartParser
		: AbstractMessagePartParser
	{
		public LegacyFcfFileUploadMessagePartParser(IShimmableConnector connector)
			: base(FormattedFcfUploadPattern, true)
		{
			AssertionHelper.NotNull(connector, nameof(connector));

			this.connector = connector;
		}

		protected override void Evaluate(
			Match match,
			ParserContext context)
		{
			AssertionHelper.NotNull(match, nameof(match));
			AssertionHelper.NotNull(context, nameof(context));

			var index = match.Index;
			// For "[name=a.txt token=T size=42 cls=fileupload]" the groups give name "a.txt",
			// token "T" and size 42. None of the groups may contain "[", so a single match stays
			// inside one bracketed element.
			var name = match.Groups["TheName"].Value;
			var size = Convert.ToInt64(match.Groups["TheSize"].Value);
			var token = match.Groups["TheToken"].Value;

			try
			{
				// The match start goes to ProcessPreviousPlainText before the upload part is
				// added. EndOfLastMatch is then moved past the whole match.
				ProcessPreviousPlainText(index, context);

				var fileId = connector.DeserializeFileId(token);
				context.Parts.Add(new UploadedFileMessagePart(fileId, name, size));
				context.EndOfLastMatch = index + match.Length;
			}
			catch (ArgumentNullException)
			{
				// If DeserializeFileId throws ArgumentNullException, no upload part is added.
				// Instead, the text up to the end of the match goes to ProcessPreviousPlainText,
				// and EndOfLastMatch is not set in this branch.
				ProcessPreviousPlainText(index + match.Length, context);
			}
		}

		private const string FormattedFcfUploadPattern = @"(\[name=(?<TheName>[^\[]+?) token=(?<TheToken>[^\[]+?) size=(?<TheSize>[0-9]+?) cls=fileupload\])";

		private readonly IShimmableConnector connector;
	}
}
