/*
 * Carries one CanSendMessage flag as group metadata. Equality and hashing depend only on that flag
 * and on the exact type.
 */
namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class CanSendMessageMetadata : IGroupMetadata
    {
        public CanSendMessageMetadata(bool canSendMessage)
        {
            CanSendMessage = canSendMessage;
        }

        public bool CanSendMessage { get; }

        public bool Equals(IGroupMetadata other)
        {
            CanSendMessageMetadata canSendMessageMetadata = other as CanSendMessageMetadata;
            return canSendMessageMetadata != null && CanSendMessage.Equals(canSendMessageMetadata.CanSendMessage);
        }

        public override bool Equals(object obj)
        {
            CanSendMessageMetadata canSendMessageMetadata = obj as CanSendMessageMetadata;
            // Any other type becomes null here. A different metadata class holding the same true
            // value is therefore still unequal.
            return this.Equals(canSendMessageMetadata);
        }

        public override int GetHashCode()
        {
            // Equal flags give equal hashes, which keeps this consistent with Equals.
            return CanSendMessage.GetHashCode();
        }

        public override string ToString()
        {
            return $"[Can Send Message Metadata: CanSendMessage='{CanSendMessage}']";
        }
    }
}
