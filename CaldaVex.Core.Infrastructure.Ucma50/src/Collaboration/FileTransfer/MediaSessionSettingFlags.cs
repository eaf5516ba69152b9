/*
 * Bit flags for media session settings; each named value is a distinct power of two, so they
 * combine with bitwise OR.
 */
using System;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    [Flags]
    internal enum MediaSessionSettingFlags
    {
        /// <summary>
        /// A value with no bits set enables no setting.
        /// </summary>
        None = 0,
        RequireIceForRemoteOfferedMedia = 0x01,
        ApplicationIsB2BUA = 0x02,
        EnablePstnGatewayInterop = 0x04,
        EnableVtcGatewayInterop = 0x08,
        EnableRdpApplicationSharingInterop = 0x10
    }
}
