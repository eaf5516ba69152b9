using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Represents an error that occurred during certificate binding to a port
    // 
    // Extends: ManagementToolException
    [Serializable]
    internal sealed class CertificateBindingException : ManagementToolException
    {
        // Initializes a new CertificateBindingException
        // 
        // message: Message explaining exception
        public CertificateBindingException(string message) : base(message)
        {
        }


        // Initializes a new CertificateBindingException
        // 
        // message: Message explaining exception
        // innerException: Reference to exception that inspired this exception
        public CertificateBindingException(string message, Exception innerException) : base(message, innerException)
        {
        }


        // Initializes a CertificateBindingException from serialized data
        // 
        // info: Serialized object data of the exception
        // context: Source of the serialized data
        private CertificateBindingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
