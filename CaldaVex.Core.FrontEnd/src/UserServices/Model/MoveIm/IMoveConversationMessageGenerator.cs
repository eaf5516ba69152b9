namespace CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm
{
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model.Messages;

    /// <summary>
    /// Builds the texts used when a private conversation is moved into a group: the sections of the
    /// stories posted to the group, their subjects, and the notice left in the private conversation.
    /// </summary>
    internal interface IMoveConversationMessageGenerator
    {
        /// <summary>
        /// Builds the notice sent to the private conversation once its messages are in the group.
        /// </summary>
        /// <param name="groupId">The ID of the group the conversation was moved to.</param>
        /// <returns>The parts of the notice.</returns>
        IEnumerable<IMessagePart> GenerateMovedMessageNotification(string groupId);

        /// <summary>
        /// Builds the section of a story that holds one moved message.
        /// </summary>
        /// <param name="message">The moved message.</param>
        /// <returns>The parts of the section.</returns>
        IEnumerable<IMessagePart> GenerateMovedMessageSection(IMessage message);

        /// <summary>
        /// Builds the subject of a story that starts with the given message.
        /// </summary>
        /// <param name="message">The first message of the story.</param>
        /// <returns>The subject.</returns>
        string GeneratedMovedMessageSubject(IMessage message);
    }
}
