/*
 * Holds a topic as group metadata. The topic may be null and is compared ordinally and
 * case-sensitively.
 */
using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class TopicMetadata : IGroupMetadata
    {
        public TopicMetadata(string topic)
        {
            Topic = topic;
        }

        public string Topic { get; }

        public bool Equals(IGroupMetadata other)
        {
            TopicMetadata topicMetadata = other as TopicMetadata;
            // Two null topics are equal, because String.Equals treats null and null as equal.
            return topicMetadata != null && String.Equals(Topic, topicMetadata.Topic, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            TopicMetadata topicMetadata = obj as TopicMetadata;
            return this.Equals(topicMetadata);
        }

        public override int GetHashCode()
        {
            // A null topic hashes to 0, consistent with the null equality above.
            return Topic?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return $"[Topic Metadata: Topic='{Topic ?? "<none>"}']";
        }
    }
}
