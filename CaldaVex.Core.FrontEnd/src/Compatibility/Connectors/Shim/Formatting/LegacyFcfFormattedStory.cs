/*
 * Holds a legacy story's subject and body plus its alert flag. Neither may be null, and ToString
 * reports their lengths rather than their text.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	internal sealed class LegacyFcfFormattedStory
		: BaseLegacyFcfFormattedMessage
	{
		public LegacyFcfFormattedStory(string subject, string body, bool isAlert)
			: base(isAlert)
		{
			AssertionHelper.NotNull(subject, nameof(subject));
			AssertionHelper.NotNull(body, nameof(body));

			Subject = subject;
			Body = body;
		}

		public string Subject { get; }
		public string Body { get; }

		public override string ToString()
		{
			return $"[Legacy FCF Formatted Story: Subject='{Subject.Length}', Content='{Body.Length}', IsAlert='{IsAlert}']";
		}
	}
}
