using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // Descriptions gathered from
    // http://msdn.microsoft.com/en-gb/library/windows/desktop/aa365720(v=vs.85).aspx#RPC_and_COM_Ports
    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_IP_PROTOCOL_")]
    public enum NET_FW_IP_PROTOCOL_ {
        /// <summary>
        /// TCP protocol.
        /// </summary>
        NET_FW_IP_PROTOCOL_TCP = 6,

        /// <summary>
        /// UDP protocol.
        /// </summary>
        NET_FW_IP_PROTOCOL_UDP = 17,

        /// <summary>
        /// All protocols.
        /// </summary>
        NET_FW_IP_PROTOCOL_ANY = 256

    }
}
