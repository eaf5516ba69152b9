/*
 * Holds a legacy message's content text and its alert flag. ToString reports only the content
 * length, not the text.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	internal sealed class LegacyFcfFormattedMessage
		: BaseLegacyFcfFormattedMessage
	{
		public LegacyFcfFormattedMessage(string content, bool isAlert)
			: base(isAlert)
		{
			AssertionHelper.NotNull(content, nameof(content));

			Content = content;
		}

		public string Content { get; }

		public override string ToString()
		{
			return $"[Legacy FCF Formatted Message: Content='{Content.Length}', IsAlert='{IsAlert}']";
		}
	}
}
