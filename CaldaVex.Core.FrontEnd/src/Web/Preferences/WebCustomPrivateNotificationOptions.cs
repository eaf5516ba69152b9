/*
 * Per-private-chat flags; Alerts is 2 here but 4 in the group options.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    [Flags]
    public enum WebCustomPrivateNotificationOptions
    {
        None        = 0,
        AllMessages = 1 << 0,
        Alerts      = 1 << 1,
    }
}
