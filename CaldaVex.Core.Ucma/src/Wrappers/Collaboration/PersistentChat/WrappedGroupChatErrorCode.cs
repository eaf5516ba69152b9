/*
 * Enumerates 25 group chat error codes.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    /// <summary>
    /// UnknownServerError is first and therefore 0, the value of an unset field. The other members
    /// are alphabetical, so inserting one shifts every numeric value after it.
    /// </summary>
    public enum WrappedGroupChatErrorCode
    {
        UnknownServerError,
        CannotGetParticipantList,
        CommandFailed,
        DataCollision,
        DatabaseConnection,
        DuplicateAddinName,
        DuplicateRoomName,
        ErrorPermission,
        FileDownloadFailed,
        FileUploadFailed,
        InvalidArgument,
        InvalidFlowOfOperations,
        InvalidToken,
        LimitExceeded,
        MsgNotSupported,
        NoSuchNode,
        NoSuchPrincipal,
        NodeDisabled,
        NodeHierarchyViolation,
        PresenterNotInMemList,
        PrincipalsAlreadyDefined,
        PrincipalsNotInScope,
        ServerError,
        UnableToCreateRoom,
        UserNotJoined
    }
}
