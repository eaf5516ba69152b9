/*
 * Global notification flags combined by OR; AllMessages, Mentions and Alerts together make 13
 * (1+4+8).
 */
using System;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    [Flags]
    public enum WebGlobalNotificationOptions
    {
        None        = 0,
        AllMessages = 1 << 0,
        LiveStream  = 1 << 1,
        Mentions    = 1 << 2,
        Alerts      = 1 << 3,
        Ims         = 1 << 4
    }
}
