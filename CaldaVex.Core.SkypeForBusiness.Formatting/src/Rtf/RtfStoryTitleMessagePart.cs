/*
 * Holds the story title of an inbound RTF message as a part that can be accumulated.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Common.Runtime;

    internal sealed class RtfStoryTitleMessagePart : IAccumulatableInboundRtfMessagePart
    {
        public RtfStoryTitleMessagePart(string storyTitle)
        {
            // A null or empty title fails this assertion.
            AssertionHelper.NotNullOrEmpty(storyTitle, nameof(storyTitle));
            this.StoryTitle = storyTitle;
        }

        public string StoryTitle { get; }

        public override string ToString()
        {
            // Despite the ID label, the value shown is the story title.
            return "[RTF Story title Message Part: ID='" + this.StoryTitle + "']";
        }
    }
}
