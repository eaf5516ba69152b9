/*
 * Group chat exception for a failed command that carries an error code. The code survives
 * serialization: GetObjectData writes it under "ErrorCode" and the private constructor reads it
 * back under the same key. Those two key strings must stay identical.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    [Serializable]
    public sealed class WrappedCommandFailedException : WrappedGroupChatException
    {
        #region Constructors

        public WrappedCommandFailedException(string message, Exception innerException, WrappedGroupChatErrorCode errorCode) : base(message, innerException)
        {
            this.ErrorCode = errorCode;
            // Also copied into Data for code that inspects only Exception.Data.
            this.Data.Add("ErrorCode", ErrorCode);
        }

        private WrappedCommandFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.ErrorCode = (WrappedGroupChatErrorCode)info.GetValue("ErrorCode", typeof(WrappedGroupChatErrorCode));
        }

        #endregion

        #region Overrides
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            AssertionHelper.NotNull(info, "info");

            info.AddValue("ErrorCode", this.ErrorCode);
        }

        #endregion

        #region Properties

        public WrappedGroupChatErrorCode ErrorCode { get; }

        #endregion
    }
}
