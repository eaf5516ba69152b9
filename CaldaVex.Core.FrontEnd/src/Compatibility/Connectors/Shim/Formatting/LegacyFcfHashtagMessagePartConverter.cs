/*
 * Writes a hashtag part back out as its Hashtag string, unchanged, into the string accumulator
 * used for legacy output.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	internal sealed class LegacyFcfHashtagMessagePartConverter
		: AbstractMessagePartConverter<HashtagMessagePart, string>
	{
		protected override void Convert(HashtagMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
		{
			AssertionHelper.NotNull(messagePart, nameof(messagePart));
			AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

			messagePartAccumulator.Add(messagePart.Hashtag);
		}
	}
}
