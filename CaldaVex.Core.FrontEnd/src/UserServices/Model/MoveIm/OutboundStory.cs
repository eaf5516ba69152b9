/*
 * Immutable subject-and-content pair. The constructor asserts that neither value is null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm
{
	internal sealed class OutboundStory
	{
		public OutboundStory(string subject, string content)
		{
			AssertionHelper.NotNull(subject, nameof(subject));
			AssertionHelper.NotNull(content, nameof(content));

			this.Subject = subject;
			this.Content = content;
		}

		public string Subject { get; }
		public string Content { get; }
	}
}
