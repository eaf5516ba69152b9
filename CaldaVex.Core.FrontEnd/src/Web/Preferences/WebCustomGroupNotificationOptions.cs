/*
 * Per-group notification flags, combined by OR; Mentions with Alerts is 6, the same as in the V171
 * repository enum.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    [Flags]
    public enum WebCustomGroupNotificationOptions
    {
        None        = 0,
        AllMessages = 1 << 0,
        Mentions    = 1 << 1,
        Alerts      = 1 << 2,
    }
}
