/*
 * Group chat exception for failures connecting to the chat server. It only forwards the message
 * and inner exception, and its private constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    [Serializable]
    public sealed class WrappedChatServerConnectionException : WrappedGroupChatException
    {
        #region Constructors

        public WrappedChatServerConnectionException(string message, Exception innerException) : base(message, innerException)
        {
            
        }

        private WrappedChatServerConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
