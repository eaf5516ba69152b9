namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;

    /// <summary>
    /// Contract of <see cref="AbstractMessageSnippetGenerator"/>, as its callers use it.
    /// </summary>
    public interface IMessageSnippetGenerator
    {
        /// <summary>
        /// Generates a message snippet for the specified message content and returns it.
        /// </summary>
        /// <param name="messageContent">The message content for which to generate a snippet.</param>
        /// <returns>
        /// The message snippet generated from the specified message.
        /// </returns>
        string GenerateSnippet(IMessageContent messageContent);

        /// <summary>
        /// Generates a message snippet for the specified message and returns it.
        /// </summary>
        /// <param name="message">The message for which to generate a snippet.</param>
        /// <returns>
        /// The message snippet generated from the specified message.
        /// </returns>
        string GenerateSnippet(IMessage message);
    }
}
