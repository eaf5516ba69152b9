/*
 * Base exception for group chat wrapper failures. Its public constructor always takes a message
 * and an inner exception, and its protected serialization constructor lets derived types
 * deserialize.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    [Serializable]
    public class WrappedGroupChatException : Exception
    {
        #region Construction

        public WrappedGroupChatException(string message, Exception innerException) : base(message, innerException)
        {
            
        }

        protected WrappedGroupChatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
