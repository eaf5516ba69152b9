/*
 * Builds a subject string from an ArchivableConversationInfo.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IMultipartyConversationSubjectFormatter
    {
        string Format(ArchivableConversationInfo conversationInfo);
    }
}
