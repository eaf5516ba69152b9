/*
 * Serializable exception carrying only a message, deriving straight from Exception; unsealed, with
 * a protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Agent
{
    [Serializable]
    public class SendMessageNotAllowedException : Exception
    {
        public SendMessageNotAllowedException(string message) : base(message)
        {
        }

        protected SendMessageNotAllowedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
