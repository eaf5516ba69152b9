/*
 * Group chat exception for failures tied to chat room session state. It adds no data; its private
 * constructor deserializes through the base type.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    [Serializable]
    public sealed class WrappedChatRoomSessionStateException : WrappedGroupChatException
    {
        #region Construction

        public WrappedChatRoomSessionStateException(string message, Exception innerException) : base(message, innerException)
        {
            
        }

        private WrappedChatRoomSessionStateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion 
    }
}
