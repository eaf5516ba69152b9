using System;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// The permitted authentication protocols for a connection.
    /// </summary>
    [Flags]
    public enum AuthenticationProtocols
    {
        /// <summary>
        /// Allows no authentication protocols.
        /// </summary>
        None = 0,

        /// <summary>
        /// An authentication protocol that is based on a ticketing system and uses secret-key encryption. Kerberos is detailed in RFC 1510.
        /// </summary>
        Kerberos = 1,

        /// <summary>
        /// An authentication protocol that uses a cryptographically hashed challenge and response exchange. NTLM is an acronym for New Technology LAN Manager.
        /// </summary>
        Ntlm = 2
    }
}
