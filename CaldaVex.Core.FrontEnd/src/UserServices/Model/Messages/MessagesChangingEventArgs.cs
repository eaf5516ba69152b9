using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Event argument used to indicate that messages have been added or removed from a <see cref="IConversationMessagesModel"/>.
    /// </summary>
    internal sealed class MessagesChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelId">The ID of the messages model.</param>
        /// <param name="changeReason">The messages change reason.</param>
        public MessagesChangingEventArgs(string modelId, MessagesChangeReason changeReason)
        {
            // Only the model ID is checked; the change reason is an enum value and is stored as
            // given.
            AssertionHelper.NotNullOrEmpty(modelId, "modelId");
            
            ModelId = modelId;
            ChangeReason = changeReason;
        }
        
        /// <summary>
        /// The ID of the messages model.
        /// </summary>
        public string ModelId { get; }
        
        /// <summary>
        /// The changing messages change reason.
        /// </summary>
        public MessagesChangeReason ChangeReason { get; }
    }
}
