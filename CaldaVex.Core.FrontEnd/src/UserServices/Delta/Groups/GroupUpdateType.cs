/*
 * Kinds of group update; IGroupDelta.Flush can be limited to a subset of these, and by default
 * processes all of them.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    internal enum GroupUpdateType
    {
        AddInUpdate,
        DomainUpdate,
        DescriptionUpdate,
        JoinedStateUpdate,
        MessageSendableUpdate,
        NameUpdate,
        TopicUpdate,
        FilePostableUpdate,
        EnvironmentNameUpdate,
    }
}
