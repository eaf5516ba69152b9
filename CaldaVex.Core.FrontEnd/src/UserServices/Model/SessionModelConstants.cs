namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Constants used throughout the <see cref="SessionModel"/>.
    internal static class SessionModelConstants
    {
        /// <summary>
        /// The default maximum number of messages to store per conversation.
        public const int MaxMessagesPerConversation = 50;
    }
}
