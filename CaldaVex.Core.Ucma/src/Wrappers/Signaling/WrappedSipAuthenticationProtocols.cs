using System;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// A specification of the available authentication protocols on an endpoint.
    /// </summary>
    [Flags]
    public enum WrappedSipAuthenticationProtocols
    {
        /// <summary>
        /// Flags; combine with bitwise OR, for example Kerberos | Ntlm is 3.
        /// </summary>
        None = 0,

        Kerberos = 1,

        Ntlm = 2
    }
}
