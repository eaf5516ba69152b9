using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
	public sealed class
		PlainTextMessagePartToTextConverter : AbstractMessagePartConverter<PlainTextMessagePart, string>
	{
		private readonly bool escapeMarkup;

		/// <param name="escapeMarkup">
		/// Whether "&amp;", "&lt;" and "&gt;" are written as entities, for text that is read as markup.
		/// </param>
		public PlainTextMessagePartToTextConverter(bool escapeMarkup = false)
		{
			this.escapeMarkup = escapeMarkup;
		}

		protected override void Convert(
			PlainTextMessagePart messagePart,
			IMessagePartAccumulator<string> messagePartAccumulator)
		{
			Common.Runtime.AssertionHelper.NotNull(messagePart, nameof (messagePart));
			Common.Runtime.AssertionHelper.NotNull(messagePartAccumulator, nameof (messagePartAccumulator));

			// In markup the text's "&", "<" and ">" become entities, so text that came in encoded
			// does not go out as markup; otherwise, and for every other character, the text is
			// passed through unchanged, with no trimming.
			messagePartAccumulator.Add(this.escapeMarkup
				? messagePart.Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")
				: messagePart.Text);
		}
	}
}
