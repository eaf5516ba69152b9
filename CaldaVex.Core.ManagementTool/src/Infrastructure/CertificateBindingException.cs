using System;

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
    }
}
