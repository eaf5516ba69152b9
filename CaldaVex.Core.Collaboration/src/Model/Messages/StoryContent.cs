/*
 * Message content that adds a subject line to the ordered parts and the alert flag. The
 * constructor's title argument becomes Subject. Equality requires another StoryContent with the
 * same subject, the same parts in order, and the same flag, so a MessageContent with an identical
 * body is never equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class StoryContent : IMessageContent
    {
        public StoryContent(string title, IEnumerable<IMessagePart> body, bool isAlert)
        {
            AssertionHelper.NotNull(title, "title");
            AssertionHelper.NotNull(body, "body");
            Subject = title;
            Body = body;
            IsAlert = isAlert;
        }

        public string Subject { get; }
        public IEnumerable<IMessagePart> Body { get; }
        public bool IsAlert { get; }

        public bool Equals(IMessageContent other)
        {
            StoryContent story = other as StoryContent;
            return story != null &&
                   String.Equals(Subject, story.Subject) &&
                   Body.SequenceEqual(story.Body) &&
                   IsAlert.Equals(story.IsAlert);
        }

        public override bool Equals(object obj)
        {
            StoryContent story = obj as StoryContent;
            return this.Equals(story);
        }

        public override int GetHashCode()
        {
            // Body is passed to HashCodeBuilder as one item rather than part by part.
            return new HashCodeBuilder()
                .AddItems(Subject, Body, IsAlert)
                .Result;
        }

        public override string ToString()
        {
            // Only the subject's length is printed, not its text.
            return $"[StoryContent: SubjectLength='{Subject.Length}', Parts='{Body.Count()}', IsAlert='{IsAlert}']";
        }
    }
}
