using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
	public sealed class
		PlainTextMessagePartToTextConverter : AbstractMessagePartConverter<PlainTextMessagePart, string>
	{
		protected override void Convert(
			PlainTextMessagePart messagePart,
			IMessagePartAccumulator<string> messagePartAccumulator)
		{
			Common.Runtime.AssertionHelper.NotNull(messagePart, nameof (messagePart));
			Common.Runtime.AssertionHelper.NotNull(messagePartAccumulator, nameof (messagePartAccumulator));

			// The text is passed through unchanged, with no escaping or trimming.
			messagePartAccumulator.Add(messagePart.Text);
		}
	}
}
