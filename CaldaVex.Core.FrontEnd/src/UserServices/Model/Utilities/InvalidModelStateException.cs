/*
 * Signals an inconsistent model state, such as GetModel being asked for an unknown ID. It carries
 * only a message and supports deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    [Serializable]
    internal sealed class InvalidModelStateException : UserServicesException
    {
        public InvalidModelStateException(string message)
            : base(message)
        {
        }

        private InvalidModelStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
