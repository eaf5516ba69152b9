/*
 * Holds a single IsEnabled flag as group metadata. Two instances are equal only when both are
 * ChatHistoryMetadata with the same flag.
 */
using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class ChatHistoryMetadata : IGroupMetadata
    {
        public ChatHistoryMetadata(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }

        public bool Equals(IGroupMetadata other)
        {
            var chatHistoryMetadata = other as ChatHistoryMetadata;
            return chatHistoryMetadata != null && IsEnabled.Equals(chatHistoryMetadata.IsEnabled);
        }

        public override bool Equals(object obj)
        {
            ChatHistoryMetadata chatHistoryMetadata = obj as ChatHistoryMetadata;
            // The cast turns every other type into null, including other flag-based metadata. The
            // typed Equals then returns false.
            return Equals(chatHistoryMetadata);
        }

        public override int GetHashCode()
        {
            return IsEnabled.GetHashCode();
        }

        public override string ToString()
        {
            return $"[Chat History Metadata: Enabled='{IsEnabled}']";
        }
    }
}
