/*
 * Push responses take a visitor through Accept, which returns the visitor's T; the visitor has one
 * Visit overload per response type.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
    public interface IPushResponse
    {
        T Accept<T>(IPushResponseVisitor<T> pushResponseVisitor);
    }

    /// <summary>
    /// T is covariant; each added response type needs a Visit overload in every implementing
    /// visitor.
    /// </summary>
    public interface IPushResponseVisitor<out T>
    {
        T Visit(ErrorResponse errorResponse);

        T Visit(PrivateChatStateUpdatePushResponse privateChatStateUpdatePushResponseNew);

        T Visit(MultipartyChatStateUpdatePushResponse multipartyChatStateUpdatePushResponseNew);

        T Visit(UnreadCountPushResponse unreadCountPushResponse);
    }
}
