using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    /// <summary>
    /// The properties of a group alias that changed.
    /// </summary>
    [Flags]
    internal enum GroupAliasProperties
    {
        /// <summary>
        /// No group alias property changed.
        /// </summary>
        None = 0,
        /// <summary>
        /// Flags can be combined, for example State | Alias equals 3 when both changed.
        /// </summary>
        State = 1 << 0,
        Alias = 1 << 1,
    }
}
