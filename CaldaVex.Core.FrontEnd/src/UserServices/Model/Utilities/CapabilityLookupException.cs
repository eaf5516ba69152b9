/*
 * Exception for a failed capability lookup that carries the capability's name alongside the
 * message. The private constructor serves deserialization through the base class.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    [Serializable]
    internal sealed class CapabilityLookupException : UserServicesException
    {
        public CapabilityLookupException(string capability, string message)
            : base(message)
        {
            Capability = capability;
        }

        private CapabilityLookupException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public string Capability { get; }
    }
}
