using CaldaVex.Core.Collaboration;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
    /// <summary>
    /// Specifies the states that a Private Chat can be in.
    /// </summary>
    public enum PrivateChatState
    {
        /// <summary>
        /// The starting state for a private chat, there exists no active media session.
        /// </summary>
        Idle,

        /// <summary>
        /// The state of the private chat when there is an incoming <see cref="MediaSession"/>, 
        /// which is ready to be accepted or denied by the user.
        /// </summary>
        Incoming,

        /// <summary>
        /// The state of the private chat when there is a <see cref="MediaSession"/> that is established on both the parties.
        /// </summary>
        Established,
    }
}
