using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
    /// <summary>
    /// A <see cref="IPersistentResponse"/> that indicates that the composing states for a chat has been updated.
    /// </summary>
    public sealed class ComposingStateUpdateResponse : IPersistentResponse
    {
        /// <summary>
        /// Creates a new <see cref="ComposingStateUpdateResponse"/> instance with the specified parameters.
        /// </summary>
        /// <param name="chatId">The unique identifier of the chat with the composing state update.</param>
        /// <param name="composingStates">A mapping between chat participant IDs and their respective composing states.</param>
        public ComposingStateUpdateResponse(string chatId, IDictionary<string, bool> composingStates)
        {
            // An empty chat ID is rejected as well as null, while the state map may be empty.
            AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
            AssertionHelper.NotNull(composingStates, nameof(composingStates));

            this.ChatId = chatId;
            // The map is held by reference; true marks a participant as composing.
            this.ComposingStates = composingStates;
        }

        /// <summary>
        /// Gets the unique identifier of the chat where the composing state update occurred.
        /// </summary>
        public string ChatId { get; }

        /// <summary>
        /// Gets a mapping between chat participant IDs and their respective composing states. A value of "true" indicates that the participant is composing, while a value of "false" indicates the opposite.
        /// </summary>
        public IDictionary<string, bool> ComposingStates { get; }
    }
}
