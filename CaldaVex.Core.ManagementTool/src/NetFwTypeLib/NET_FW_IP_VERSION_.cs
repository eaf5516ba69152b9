/*
 * IP version values for open port entries, matched to the native type by identifier.
 */
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_IP_VERSION_")]
    public enum NET_FW_IP_VERSION_ {
        NET_FW_IP_VERSION_V4 = 0,
        NET_FW_IP_VERSION_V6 = 1,
        NET_FW_IP_VERSION_ANY = 2,
        /// <summary>
        /// MAX equals the number of members before it.
        /// </summary>
        NET_FW_IP_VERSION_MAX = 3

    }
}
